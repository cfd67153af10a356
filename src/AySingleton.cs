/*
 * Base for a MonoBehaviour with one live instance per type. The first copy to run Awake becomes
 * the instance, is kept across scene loads and gets SingletonAwake, while later copies destroy
 * their own GameObject. DestroyInstance calls SingletonDestroy, destroys the object and clears the
 * instance.
 */
using UnityEngine;

public class AySingleton<T> : MonoBehaviour where T: AySingleton<T>{

  private static T _instance;
  public static T instance {
      get { return _instance; }
  }

  public static void DestroyInstance() {
    if (_instance != null) {
      _instance.SingletonDestroy();
      Destroy(_instance.gameObject);
      _instance = null;
    }
  }

  protected virtual void SingletonAwake() {}
  protected virtual void SingletonDestroy() {}

  void Awake() {
    if (_instance == null) {
      _instance = this as T;
    }

    if (_instance == this) {
      DontDestroyOnLoad(this);
      SingletonAwake();
    } else {
      Destroy(gameObject);
    }
  }

}
