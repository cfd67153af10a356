/*
 * Detects a previous run that ended without a graceful close, using a flag file that holds the
 * running instance id. The constructor checks for the file and keeps the id left in it, then
 * rewrites the file with the new id. ClosingGracefully deletes the file on a clean exit.
 */
using UnityEngine;

using System.IO;
using BelvaviaUnityClient;

public class AyCrashDetector {

  const string detectorLogFileName = "CrashDetectorFlag.dat";

  string          instanceId;
  string          lastCrashInstanceId = string.Empty;

	public AyCrashDetector(string instanceId_, out bool crashedLastTime) {
    instanceId = instanceId_;

    crashedLastTime = File.Exists(AyIO.FullPath(detectorLogFileName));
    if (crashedLastTime == true) {
      lastCrashInstanceId = AyIO.StringFromFile(detectorLogFileName);
    }

    OpenGracefully();
	}

  public string GetLastCrashInstance() {
    return lastCrashInstanceId;
  }

  public void ClosingGracefully() { 
    File.Delete(AyIO.FullPath(detectorLogFileName));
  }

  public void OpenGracefully() {
    AyIO.StringToFile(instanceId, detectorLogFileName);
  }
}
