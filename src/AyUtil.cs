/*
 * Static helpers for activating a whole hierarchy, formatting time and screen ratios, running
 * delayed or next-frame callbacks, reading and writing files under persistentDataPath with
 * optional AyCrypt encryption, and sending WWW requests. The coroutine helpers all run on one
 * hidden, persistent MonoBehaviour that is created on first use.
 */
using System;
using System.Collections;
using System.IO;

using UnityEngine;

using BelvaviaUnityClient;

public static class AyUtil {

  public enum AyPlatform {
    IOS,
    ANDROID,
    OTHER
  };

  public class Activator {

    GameObject[] allObjects;

    public Activator(GameObject parentRoot) {
      Transform parent = parentRoot.transform;
      Transform[] allTransforms = parent.GetComponentsInChildren<Transform>();
      allObjects = new GameObject[allTransforms.Length];
      for (int i = 0; i < allTransforms.Length; i++) {
        allObjects[i] = allTransforms[i].gameObject;
      }
    }

    public bool active {
      // The first collected object, the root itself, decides the current state, and setting the
      // value it already has changes nothing.
      get { return allObjects[0].active; }
      set {
        if (allObjects[0].active != value) {
          foreach(GameObject obj in allObjects)
            obj.active = value;
        }
      }
    }
    
  }

  public static string FormatString_SecondsToMinutes(int numOfSeconds) {
    
    
    int seconds = numOfSeconds % 60;
    string sec = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();
    // numOfSeconds / 60 is integer division: 125 gives 2, and 125 % 60 gives 5, which is padded to
    // "2:05".
    return Mathf.FloorToInt(numOfSeconds / 60).ToString() + ":" + sec;
  }

  /// <summary>
  /// Scales the screen size so its longer side is 1: a 1920 by 1080 screen gives (1, 0.5625).
  /// </summary>
  public static Vector2 BuildPercentageScreenDimension() {

    Vector2 screen = new Vector2();
    if (Screen.width > Screen.height) {
        screen.x = 1.0f;
        screen.y = Screen.height / (float)Screen.width;
    } else {
        screen.x = Screen.width / (float)Screen.height;
        screen.y = 1.0f;
    }

    // When the orientation reports LandscapeLeft but the dimensions still read as portrait, the
    // two ratios are swapped so that x is the long side.
    if (Screen.orientation == ScreenOrientation.LandscapeLeft && Screen.height > Screen.width) {
      float tempy = screen.x;
      screen.x = screen.y;
      screen.y = tempy;
    }

    return screen;
  }

  public static void HalfColor(ref Color theColor) {
      theColor.r *= 0.5f;
      theColor.g *= 0.5f;
      theColor.b *= 0.5f;
  }

  public static AyPlatform platform {
    get { return AyPlatform.ANDROID; }
  }

  public static MonoBehaviour dummyBehaviour {
    get {

      // A destroyed Unity object compares equal to null, so a new one is made. DontDestroyOnLoad
      // keeps coroutines started here running across scene changes.
      if (_dummyBehaviour == null) {
        GameObject dummyObject = new GameObject("AyUtil.DummyBehaviour");
        _dummyBehaviour = dummyObject.AddComponent<DummyBehaviour>();
        GameObject.DontDestroyOnLoad(dummyObject);
      }

      return _dummyBehaviour;
    }
  }

  public static void CallLater(float delay, Action callback) {
    dummyBehaviour.StartCoroutine(DelayCallback(delay, callback));
  }

  public static void CallLater<TArg>(float delay, Action<TArg> callback, TArg arguement) {
    Action action = () => {
      callback(arguement);
    };
    dummyBehaviour.StartCoroutine(DelayCallback(delay, action));
  }

  public static void CallNext(Action callback) {
    dummyBehaviour.StartCoroutine(NextCallback(callback));
  }

  static IEnumerator DelayCallback(float delay, Action callback) {
    yield return new WaitForSeconds(delay);
    callback();
  }

  static IEnumerator NextCallback(Action callback) {
    // Yielding null resumes on the next frame, so the callback runs one frame later.
    yield return null;
    callback();
  }

  public static void StringToFile(string input, string fileName, bool useEncryption = false) {

    StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/" + fileName);
    // With AyCrypt not initialized, EncryptString returns an empty string, so the file ends up
    // empty.
    if (useEncryption)
      input = AyCrypt.EncryptString(input);
    writer.Write(input);
    writer.Close();
  }

  public static string StringFromFile(string fileName, bool useEncryption = false) {

     string path = Application.persistentDataPath + "/" + fileName;

     string result = string.Empty;
     // A missing file yields an empty string, which AyDataFile takes as the signal to build
     // defaults.
     if (File.Exists(path)) {
       StreamReader textReader = new StreamReader(path);
       result = textReader.ReadToEnd();
       textReader.Close();

       if (useEncryption)
         result = AyCrypt.DecryptString(result);
     }

     return result;
  }

  public static bool FileExits(string fileName) {
     return File.Exists(Application.persistentDataPath + "/" + fileName);
  } 

  public static void SendWWW(WWW www, Action<WWW> callback = null) {
     dummyBehaviour.StartCoroutine(SendWWW_Coroutine(www, callback));
  }

  static IEnumerator SendWWW_Coroutine(WWW www, Action<WWW> callback) {
    // Yielding the WWW suspends the coroutine until the request finishes, and the callback gets
    // the WWW whether or not the request failed.
    yield return www;
    if (callback != null)
      callback(www);
  }

  static MonoBehaviour _dummyBehaviour = null;

  // MonoBehaviour itself cannot be added as a component; this empty script can.
  class DummyBehaviour : MonoBehaviour {
  }

}
