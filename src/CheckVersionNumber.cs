/*
 * Command that sends the version string and user id to the version check service. Through a
 * callback it reports either an update notice or a message from the server.
 */
using UnityEngine;

public class CheckVersionNumber : Command { 
  public delegate void Callback(string msg, bool forceShutdown);

  private Callback msgCallback;
  private string version;
  private string user;

  public CheckVersionNumber(string versionString, string userId, Callback oldVersionCallback) : base("https://version.example/oauth/lightspeeder/version_check.json") {

    msgCallback = oldVersionCallback;
    version = versionString;
    user = userId;
  }

  internal override void OnSuccess(BelvaviaUnityClient.JSObject data) {
    bool latestVer = data.Get<bool>("latest_version");

    if (latestVer == false) {
      if (msgCallback != null) {
        // force_update is optional and defaults to false. The callback receives a fixed update
        // message together with this flag.
        bool forceUpdate = data.Has("force_update") == true ? data.Get<bool>("force_update") : false;
        msgCallback("A newer version of lightspeeder is available.  Please update.", forceUpdate);
      }
    } else if (latestVer == true) {
      Debug.Log("Version number verified.  App up to date.");

      // An up-to-date reply may carry a modal message, which is passed on with forceShutdown
      // false.
      if (data.Has("modal") == true) {
        Debug.Log("server has message");
        if (msgCallback != null)
          msgCallback(data.Get<string>("modal"), false);
       }
    }
  }

  protected override void AddParametersToRequest(BelvaviaUnityClient.Request req) {
    req.Add("v", version);
    req.Add("user", user);
  }
}
