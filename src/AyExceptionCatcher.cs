/*
 * Hooks the Unity log callback and passes exceptions, errors and asserts to a reporting delegate
 * as LogInfo records tagged with the instance id. A repeated error is sent only once. Exceptions
 * and asserts are always sent, and when quitOnException is set they also quit the app on the next
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class AyExceptionCatcher {

  public delegate void ExceptionReportingMethod(LogInfo crashInfo);

  ExceptionReportingMethod      exceptionReportingMethod;
  string                        instanceId;

  public bool quitOnException = true;
  public bool alreadyQuit;

  Stack<LogInfo>                alreadySentErrors;

	public AyExceptionCatcher (ExceptionReportingMethod reportingMethod, string instanceId_) {
    exceptionReportingMethod = reportingMethod;
    
    Application.RegisterLogCallback(UnityLogHandler);

    instanceId = instanceId_;
    alreadySentErrors = new Stack<LogInfo>();
	}

  void UnityLogHandler(string msg, string stack, LogType type) {
    
    if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert) {

      LogInfo error = LogInfo.Build(instanceId, type.ToString(), msg, stack);

      bool sendError = true;

      if (type == LogType.Error) {
        // Errors match on type, message and callstack. Every distinct error stays in the stack, so
        // later repeats are suppressed for the rest of the run.
        if (AlreadyLoggedError(error)) {
          sendError = false;
        } else {
          alreadySentErrors.Push(error);
        }
      } else if (type == LogType.Assert || type == LogType.Exception) {
        if (quitOnException == true && alreadyQuit == false) {
          // Quit is put off to the next frame, and alreadyQuit keeps it from being queued twice.
          AyUtil.CallNext(Application.Quit);
          alreadyQuit = true;
        }
      }

      if (sendError == true && exceptionReportingMethod != null) {

        exceptionReportingMethod(error);
      }

    }  
  }

  bool AlreadyLoggedError(LogInfo newInfo) {

    foreach(LogInfo info in alreadySentErrors) {
      if (info.IsEqual(newInfo) == true)
        return true;
    }

    return false;
  }
}
