/*
 * Base for backend requests. A subclass supplies the address and adds its parameters, BuildRequest
 * assembles the request, and the dispatcher later calls OnSuccess or OnError with the reply.
 */
using UnityEngine;

public abstract class Command {
	public delegate void ErrorCallback(string code, string msg);

	protected abstract void AddParametersToRequest(BelvaviaUnityClient.Request req);
	string urlCode;

	protected Command(string url) {
		urlCode = url;
	}

	public string url {
		get { return urlCode; }
	}

	internal BelvaviaUnityClient.Request BuildRequest() {
		BelvaviaUnityClient.Request request = new BelvaviaUnityClient.Request(urlCode);
		AddParametersToRequest(request);
		return request;
	}

  /// <summary>
  /// By default a failure is only logged, with the address, code and message.
  /// </summary>
  internal virtual void OnError(string errorCode, string errorMsg) {
    Debug.Log("command '" + url + "': FAILED.");
    Debug.Log("code: " + errorCode + ", msg: " + errorMsg);
  }

	internal virtual void OnSuccess(BelvaviaUnityClient.JSObject data) {}
}
