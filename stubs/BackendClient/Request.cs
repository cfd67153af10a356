// Stand-in for the Request type of the Ayogo and Belvavia Unity client libraries (an address plus ordered string parameters).
using System;
using System.Collections.Generic;

namespace AyogoUnityClient {
	public class Request {
		readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

		public Request(string url) { Url = url; }

		public string Url { get; }
		/// <summary>Parameters in the order they were added (a key may repeat).</summary>
		public IReadOnlyList<KeyValuePair<string, string>> Parameters { get { return parameters; } }

		public void Add(string key, string value) {
			if (key == null) throw new ArgumentNullException(nameof(key));
			parameters.Add(new KeyValuePair<string, string>(key, value ?? string.Empty));
		}
	}
}

namespace BelvaviaUnityClient {
	public class Request : AyogoUnityClient.Request {
		public Request(string url) : base(url) { }
	}
}
