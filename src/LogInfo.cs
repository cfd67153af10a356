/*
 * Record of one log event (type, message, callstack and instance id). It converts to JSON for
 * saving or sending, to an analytics object, or to a readable line, and it can be read back from a
 * file. Equality ignores the instance id.
 */
using UnityEngine;

using System;
using BelvaviaUnityClient;

public class LogInfo {

  public string type, message, callstack, instanceId;

  public LogInfo() { }

  public static LogInfo Build(string instanceId_, string type_, string message_, string callstack_) {
    LogInfo info = new LogInfo();
    info.type = type_;
    info.message = message_;
    info.callstack = callstack_;
    info.instanceId = instanceId_;

    return info;
  }

  public JSObject ToJSObject() {
    JSObject info = new JSObject();
    info.Set("instance-id", instanceId);
    info.Set("message", message);
    info.Set("callstack", callstack);
    info.Set("type", type);
    return info;
  }

  /// <summary>
  /// Expects the JSON that SaveToFile writes, with all four keys under the same names.
  /// </summary>
  public void PopulateFromFile(string fileName) {
    string content = AyIO.StringFromFile(fileName);
    JSObject json = JSObject.FromJSON(content);

    type = json.Get<string>("type");
    message = json.Get<string>("message");
    callstack = json.Get<string>("callstack");
    instanceId = json.Get<string>("instance-id");
  }

  public void SaveToFile(string fileName) {
    string json = ToJSObject().ToJSON();
    AyIO.StringToFile(json, fileName);
  }

  public string ToLogMessage() {
    return "During instance " + instanceId + " [" + type + "]: '" + message + "' @" + callstack;
  }

  public JSObject ToAnalyticsObject() {
    JSObject obj = new JSObject();
    obj.Set("object_type", type);
    // The analytics object puts the log type in object_type and the instance id in object_name,
    // stamps the current UTC time, and nests the message and callstack under metadata.
    obj.Set("object_name", instanceId);
    obj.Set("time", DateTime.UtcNow);

    JSObject meta = new JSObject();
    meta.Set("callstack", callstack);
    meta.Set("message", message);

    obj["metadata"] = meta;

    return obj;
  }

  public bool IsEqual(LogInfo otherLog) {
    return (type == otherLog.type) &&
           (message == otherLog.message) &&
           (callstack == otherLog.callstack);
  }
}
