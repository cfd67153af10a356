/*
 * Saves and loads one JSON file, optionally encrypted, built from pluggable Member objects. An
 * optional root member works on the top-level object, and each child added under a key handles the
 * value at that key. Save and Load call the root first and then the children.
 */
using UnityEngine;
using System.Collections.Generic;

using BelvaviaUnityClient;

public class AyDataFile {

  private string fileName;
  private bool usesEncryption;

  public interface Member {
    void OnSave(JSObject obj);
    void OnLoad(JSObject obj);
    void SetDefault(JSObject obj);
  }

  private Member root; 
  private Dictionary<string, Member> childMembers;

  private JSObject latestInfo;

  public AyDataFile(string fileName_, bool usesEncryption_, Member root_ = null) {

    fileName      = fileName_;
    usesEncryption = usesEncryption_;

    root = root_;
    childMembers = new Dictionary<string, Member>();
  }

  /// <summary>
  /// Keeps the first member registered for a key and returns false for any later duplicate.
  /// </summary>
  public bool AddMember(string key, Member child) {

    bool added = false;
    if (childMembers.ContainsKey(key) == false) {
      childMembers[key] = child;
      added = true;
    }

    return added;
  }

  public void Save() {

    latestInfo = new JSObject();

    if (root != null) {
      root.OnSave(latestInfo);
    }

    foreach(KeyValuePair<string, Member> member in childMembers) {
      // A key the root already wrote stays with the root, and that child is skipped.
      if (latestInfo.Has(member.Key) == false) {
        member.Value.OnSave(latestInfo[member.Key]);
      } else {
        Debug.Log("duplicate key names");
      }
    }


    string saveData = latestInfo.ToJSON();

    AyUtil.StringToFile(saveData, fileName, usesEncryption);
  }

  public void Load() {

    string jsonString = AyUtil.StringFromFile(fileName, usesEncryption);
    // A missing file, or one that decrypts to nothing, reads as empty, so every member gets its
    // defaults instead.
    if (jsonString == string.Empty)
      latestInfo = BuildDefaults();
    else 
      latestInfo = JSObject.FromJSON(jsonString);

    if (root != null) {
      root.OnLoad(latestInfo);
    }

    foreach(KeyValuePair<string, Member> member in childMembers) {
      member.Value.OnLoad(latestInfo[member.Key]);
    }

  }

  private JSObject BuildDefaults() {
    JSObject json = new JSObject();

    if (root != null) {
      root.SetDefault(json);
    }

    foreach(KeyValuePair<string, Member> member in childMembers) {
      member.Value.SetDefault(json[member.Key]);
    }

    return json;
  }
}
