/*
 * Persistent singleton that sends each Command to a pluggable processor. By default the processor
 * builds the command's request, sends it through the JSON client, and turns the reply into
 * OnSuccess with its data object or OnError with a code and message. Every error message also goes
 * to OnAllErrors, which logs by default.
 */
using UnityEngine;

public class BackendDispatcher : AySingleton<BackendDispatcher> {

	public BackendDispatcher() {
		OnAllErrors = LogError;
		backendProcessor = TrueBackendProcessor;
	}

	public void SetBackend(System.Action<Command> processor) {
		if (processor != null)
			backendProcessor = processor;
	}

	public void Dispatch(Command cmd) {
		if (initialized == false) {
			// Subscribed on the first dispatch only, so the handler is attached once.
			BelvaviaUnityClient.Processor.OnRequestError += OnAllProcessorErrors;
			initialized = true;
		}

		backendProcessor(cmd);
	}

	BelvaviaUnityClient.Callback BuildResponse(Command cmd) {
		return (string response, BelvaviaUnityClient.JSObject obj) => {
      if (obj.Has("error") == true) {
          BelvaviaUnityClient.JSObject err = obj["error"];
					// When the reply's error has no code, the type last reported by the
					// processor's error event is used instead. That type is cleared after every
					// reply.
					string code = err.Has("code") == true ? err.Get<string>("code") : lastErrorType;
					string message = err.Has("message") == true ? err.Get<string>("message") : "Unknown error";

					OnAllErrors(message);
          cmd.OnError(code, message);
      } else {
          BelvaviaUnityClient.JSObject data = obj.Has("data") == true ? obj["data"] : null;
          cmd.OnSuccess(data);
      }

			lastErrorType = string.Empty;
		};
	}

	void LogError(string errormsg) {
		Debug.Log(errormsg);
	}

	void TrueBackendProcessor(Command cmd) {
		BelvaviaUnityClient.Request request = cmd.BuildRequest();
		BelvaviaUnityClient.JSONClient.SendRequest(request, BuildResponse(cmd));
	}

	void OnAllProcessorErrors(string errorType, bool fatal) {
		lastErrorType = errorType;
	}

  System.Action<Command> backendProcessor;
	bool initialized = false;
	string lastErrorType = string.Empty;

	public System.Action<string> OnAllErrors;
}
