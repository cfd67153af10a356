/*
 * Answers commands locally without any network request. Each command gets a fresh empty JSObject,
 * a handler chosen by its url fills that object, and the result is delivered one second later
 * through AyUtil.CallLater.
 */
using UnityEngine;
using System.Collections.Generic;

using BelvaviaUnityClient;

public class LocalBackend : MonoBehaviour {

  public LocalBackend() {}

  public void ProcessCommand(Command cmd) {

    JSObject json = new JSObject();

    System.Func<JSObject, bool> func = GetProcessFunction(cmd.url);
    bool success = func(json);
    if (success) {
      AyUtil.CallLater(1.0f, cmd.OnSuccess, json);
    } else {
      AyUtil.CallLater(1.0f, () => { cmd.OnError("FAKE_CODE", "fake error message"); });
    }
  }

  System.Func<JSObject, bool> GetProcessFunction(string url) {

    System.Func<JSObject, bool> func = null;
    // Every url, the purchase constant included, falls through to BasicConfirmation, which always
    // reports success.
    switch(url) {
      case ConfirmBitsPurchase.URL:
    default:
      func = BasicConfirmation;
      break;
    }

    return func;
  }

  bool BasicConfirmation(JSObject obj) {

    return true;
  }

  static Dictionary<string, int> bg;

}
