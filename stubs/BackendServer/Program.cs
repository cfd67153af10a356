// Stand-in for the game's backend server: answers the version check and refuses every purchase verification.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

static class Program {
	const string VersionPath = "/oauth/lightspeeder/version_check.json";   // CheckVersionNumber.cs
	const string PurchasePath = "/verify_purchase.php";                    // ConfirmBitsPurchase.cs

	static string latestVersion;

	static int Main(string[] args) {
		if (args.Length < 2 || !int.TryParse(args[0], out int port) || port <= 0 || port > 65535) {
			Console.Error.WriteLine("usage: BackendServer PORT LATEST_VERSION");
			return 2;
		}
		latestVersion = args[1];
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("listening on http://127.0.0.1:" + port + "/ latest_version=" + latestVersion);
		while (true) {
			HttpListenerContext ctx = listener.GetContext();
			Task.Run(() => Handle(ctx));
		}
	}

	static void Handle(HttpListenerContext ctx) {
		int status = 500;
		string body, note;
		NameValueCollection form = new NameValueCollection();
		HttpListenerRequest req = ctx.Request;
		try {
			form.Add(req.QueryString);
			if (req.HasEntityBody) {
				using var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8);
				string text = reader.ReadToEnd();
				if ((req.ContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
					foreach (var (k, v) in Pairs(HttpUtility.ParseQueryString(text))) form.Set(k, v);   // form wins over query
			}
			(status, body, note) = Answer(req.Url.AbsolutePath, form);
		} catch (Exception e) {
			body = Error("server_error", e.Message).ToJsonString();
			note = "exception " + e.GetType().Name;
		}
		Console.WriteLine(req.HttpMethod + " " + req.Url.AbsolutePath + " "
			+ string.Join("&", Pairs(form).Select(p => p.Key + "=" + p.Value)) + " -> " + status + " " + note);
		try {
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		} catch (Exception e) {
			Console.WriteLine("  reply failed: " + e.Message);
		}
	}

	static (int, string, string) Answer(string path, NameValueCollection form) {
		if (path == VersionPath) {
			string v = form["v"];
			if (string.IsNullOrEmpty(v))
				return (400, Error("missing_parameter", "parameter 'v' is required").ToJsonString(), "no version");
			bool latest = CompareVersions(v, latestVersion) >= 0;
			var data = new JsonObject { ["latest_version"] = latest, ["force_update"] = false };
			if (!latest) data["modal"] = "A new version (" + latestVersion + ") is available.";
			return (200, new JsonObject { ["data"] = data }.ToJsonString(), "latest_version=" + latest.ToString().ToLower());
		}
		if (path == PurchasePath)
			return (403, Error("verification_refused", "purchase could not be verified").ToJsonString(), "refused");
		return (404, Error("not_found", "no such path: " + path).ToJsonString(), "not found");
	}

	static JsonObject Error(string code, string message) {
		return new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } };
	}

	static IEnumerable<KeyValuePair<string, string>> Pairs(NameValueCollection c) {
		foreach (string k in c.AllKeys) if (k != null) yield return new KeyValuePair<string, string>(k, c[k]);
	}

	/// <summary>Compares dotted version numbers part by part ("1.10" > "1.9"; missing parts count as 0; each part's leading digits).</summary>
	static int CompareVersions(string a, string b) {
		string[] pa = a.Trim().Split('.'), pb = b.Trim().Split('.');
		for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++) {
			int c = Part(pa, i).CompareTo(Part(pb, i));
			if (c != 0) return c;
		}
		return 0;
	}

	static long Part(string[] parts, int i) {
		if (i >= parts.Length) return 0;
		string digits = new string(parts[i].TakeWhile(char.IsDigit).ToArray());
		return digits.Length == 0 ? 0 : long.Parse(digits.Length > 18 ? digits.Substring(0, 18) : digits);
	}
}
