// Stand-in for the HTTP/JSON transport of the Belvavia Unity client library (JSONClient, Processor, Callback).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BelvaviaUnityClient {
	public delegate void Callback(string response, JSObject obj);

	public static class Processor {
		/// <summary>Raised on the main thread, just before the callback, when a request fails in transport (errorType, fatal).</summary>
		public static event Action<string, bool> OnRequestError;

		internal static void RaiseError(string errorType, bool fatal) {
			Action<string, bool> handler = OnRequestError;
			if (handler != null) handler(errorType, fatal);
		}
	}

	public static class JSONClient {
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		/// <summary>
		/// POSTs the parameters as a form, in the background, and calls back on the main thread (via Engine.Post)
		/// with the raw reply and its parsed object, never null. A transport failure first raises Processor.OnRequestError,
		/// then calls back with {"error":{"message":...}}. The setting BACKEND_URL replaces the scheme, host and port
		/// of the request address.
		/// </summary>
		public static void SendRequest(Request request, Callback callback) {
			if (request == null) throw new ArgumentNullException(nameof(request));
			var form = new List<KeyValuePair<string, string>>(request.Parameters);
			string url = request.Url;
			Task.Run(async () => {
				string raw = null, errorType = null, message = null;
				JSObject obj = null;
				try {
					Uri target = ResolveUrl(url);
					using (var content = new FormUrlEncodedContent(form))
					using (HttpResponseMessage resp = await http.PostAsync(target, content).ConfigureAwait(false)) {
						raw = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
						obj = TryParseObject(raw);
						if (obj == null) {
							errorType = resp.IsSuccessStatusCode ? "bad_response" : "http_" + (int)resp.StatusCode;
							message = resp.IsSuccessStatusCode ? "reply is not a JSON object" : "HTTP " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						}
					}
				} catch (UriFormatException e) {
					errorType = "bad_url"; message = e.Message;
				} catch (TaskCanceledException) {
					errorType = "timeout"; message = "request timed out after " + http.Timeout.TotalSeconds + " s";
				} catch (HttpRequestException e) {
					errorType = "network_error"; message = e.Message;
				} catch (Exception e) {
					errorType = "network_error"; message = e.GetType().Name + ": " + e.Message;
				}

				if (errorType != null) {
					obj = new JSObject();
					obj["error"].Set("message", message);
					raw = obj.ToJSON();
				}
				string type = errorType;
				UnityEngine.Engine.Post(() => {
					if (type != null) Processor.RaiseError(type, false);
					if (callback != null) callback(raw, obj);
				});
			});
		}

		static JSObject TryParseObject(string text) {
			if (string.IsNullOrWhiteSpace(text)) return null;
			try {
				JSObject o = JSObject.FromJSON(text);
				return ((Internal.IJsonTree)o).Core.Node is System.Text.Json.Nodes.JsonObject ? o : null;
			} catch (System.Text.Json.JsonException) {
				return null;
			}
		}

		/// <summary>The request address, with scheme/host/port taken from BACKEND_URL (default: the server stand-in on
		/// this machine, http://127.0.0.1:8099), so no request leaves the machine.</summary>
		static Uri ResolveUrl(string url) {
			string backend = Environment.GetEnvironmentVariable("BACKEND_URL");
			if (string.IsNullOrEmpty(backend)) backend = "http://127.0.0.1:8099";
			var baseUri = new Uri(backend, UriKind.Absolute);
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri original))
				return new Uri(baseUri, url);   // relative address: resolved against the backend
			var b = new UriBuilder(original) { Scheme = baseUri.Scheme, Host = baseUri.Host, Port = baseUri.Port };
			return b.Uri;
		}
	}
}
