/*
 * Holds compile-time constants for service endpoints and a shared secret, plus a delegate type for
 * callbacks that receive a jump speed.
 */
using UnityEngine;

public delegate void JumpCallbackFunction(int jumpSpeed);

public static class LightspeederConfig
{
	public const string scriptBaseUrl = "http://prod.example/";
	public const string requestUrl = "http://api.example/lightspeeder";
	public const string secret = "YOUR_SECRET_HERE";
	public const string versionCheckUrl = "http://api.example/oauth/lightspeeder/version_check.json";
}
