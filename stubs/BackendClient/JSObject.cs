// Stand-in for the JSObject JSON tree of the Ayogo and Belvavia Unity client libraries (one shared core, two public types).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BelvaviaUnityClient.Internal {
	/// <summary>A handle on one JSON node (null = JSON null). Both public JSObject types wrap one of these.</summary>
	internal sealed class JsonCore {
		static readonly JsonSerializerOptions Compact = new JsonSerializerOptions {
			WriteIndented = false, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		internal readonly JsonNode Node;
		internal JsonCore(JsonNode node) { Node = node; }
		internal static JsonCore NewObject() { return new JsonCore(new JsonObject()); }

		/// <summary>Throws on "" or malformed text (JsonException) and on null (ArgumentNullException).</summary>
		internal static JsonCore Parse(string json) {
			if (json == null) throw new ArgumentNullException(nameof(json));
			return new JsonCore(JsonNode.Parse(json));
		}

		internal string ToJSON() { return Node == null ? "null" : Node.ToJsonString(Compact); }

		internal bool Has(string key) {
			if (Node is JsonObject o) return o.ContainsKey(key);
			if (Node is JsonArray a) return TryIndex(a, key, out _);
			return false;
		}

		internal IEnumerable<string> Keys() {
			var keys = new List<string>();
			if (Node is JsonObject o) foreach (var kv in o) keys.Add(kv.Key);
			else if (Node is JsonArray a) for (int i = 0; i < a.Count; i++) keys.Add(i.ToString(CultureInfo.InvariantCulture));
			return keys;
		}

		JsonNode Lookup(string key) {
			if (Node is JsonObject o) {
				if (o.TryGetPropertyValue(key, out JsonNode v)) return v;
			} else if (Node is JsonArray a) {
				if (TryIndex(a, key, out int i)) return a[i];
			} else {
				throw new InvalidOperationException("JSObject: '" + ToJSON() + "' is not an object or array (key '" + key + "')");
			}
			throw new KeyNotFoundException("JSObject: no key '" + key + "' in " + ToJSON());
		}

		internal T Get<T>(string key) {
			JsonNode n = Lookup(key);
			if (n == null) return default(T);
			return (T)ConvertTo(typeof(T), n, key);
		}

		static object ConvertTo(Type t, JsonNode n, string key) {
			JsonValueKind kind = n.GetValueKind();
			string text = kind == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
			CultureInfo inv = CultureInfo.InvariantCulture;
			if (t == typeof(string)) return text;
			if (t == typeof(bool)) {
				if (kind == JsonValueKind.True || kind == JsonValueKind.False) return kind == JsonValueKind.True;
				if (kind == JsonValueKind.String) return bool.Parse(text);
				if (kind == JsonValueKind.Number) return double.Parse(text, inv) != 0;
			} else if (kind == JsonValueKind.Number || kind == JsonValueKind.String) {
				if (t == typeof(int)) return int.TryParse(text, NumberStyles.Integer, inv, out int i) ? i : checked((int)double.Parse(text, inv));
			}
			throw new InvalidCastException("JSObject.Get<" + t.Name + ">('" + key + "'): cannot read " + n.ToJsonString());
		}

		/// <summary>Child under key; a missing key gets a new empty object attached there (reference semantics).</summary>
		internal JsonCore Child(string key) {
			if (Node is JsonObject o && !o.ContainsKey(key)) {
				var child = new JsonObject();
				o[key] = child;
				return new JsonCore(child);
			}
			if (Node is JsonArray a && !TryIndex(a, key, out _)) {
				throw new KeyNotFoundException("JSObject: index '" + key + "' not in array of " + a.Count);
			}
			return new JsonCore(Lookup(key));
		}

		internal void Set(string key, object value) {
			JsonNode n = ToNode(value);
			if (Node is JsonObject o) { o[key] = Attachable(n); return; }
			if (Node is JsonArray a) {
				if (TryIndex(a, key, out int i)) { a[i] = Attachable(n); return; }
				if (key == a.Count.ToString(CultureInfo.InvariantCulture)) { a.Add(Attachable(n)); return; }
				throw new KeyNotFoundException("JSObject: index '" + key + "' not in array of " + a.Count);
			}
			throw new InvalidOperationException("JSObject: cannot set '" + key + "' on " + ToJSON());
		}

		/// <summary>A node can have only one parent: one already placed elsewhere (or an ancestor of this) is copied.</summary>
		JsonNode Attachable(JsonNode n) {
			if (n == null) return null;
			bool cycle = false;
			for (JsonNode p = Node; p != null; p = p.Parent) if (ReferenceEquals(p, n)) cycle = true;
			return (n.Parent != null || cycle) ? n.DeepClone() : n;
		}

		static JsonNode ToNode(object value) {
			switch (value) {
				case null: return null;
				case IJsonTree tree: return tree.Core.Node;
				case string s: return JsonValue.Create(s);
				case bool b: return JsonValue.Create(b);
				case int i: return JsonValue.Create(i);
				case long l: return JsonValue.Create(l);
				case float f: return JsonValue.Create(f);
				case double d: return JsonValue.Create(d);
				case DateTime dt: return JsonValue.Create(dt.ToString("o", CultureInfo.InvariantCulture));
				case IEnumerable seq: {
					var arr = new JsonArray();
					foreach (object item in seq) {
						JsonNode c = ToNode(item);
						arr.Add(c != null && c.Parent != null ? c.DeepClone() : c);
					}
					return arr;
				}
			}
			throw new ArgumentException("JSObject.Set: unsupported value type " + value.GetType().Name);
		}

		static bool TryIndex(JsonArray a, string key, out int i) {
			return int.TryParse(key, NumberStyles.None, CultureInfo.InvariantCulture, out i) && i < a.Count;
		}
	}
}

namespace BelvaviaUnityClient.Internal {
	internal interface IJsonTree { JsonCore Core { get; } }

	/// <summary>Mutable JSON tree: what both JSObject types are. Children returned by the indexer share the parent's data;
	/// the indexer and FromJSON give the public type itself.</summary>
	public abstract class JsonTree<TSelf> : IJsonTree where TSelf : JsonTree<TSelf>, new() {
		JsonCore core = JsonCore.NewObject();
		JsonCore IJsonTree.Core { get { return core; } }

		static TSelf Wrap(JsonCore c) { TSelf t = new TSelf(); t.core = c; return t; }

		public static TSelf FromJSON(string json) { return Wrap(JsonCore.Parse(json)); }
		public string ToJSON() { return core.ToJSON(); }
		public override string ToString() { return core.ToJSON(); }
		public bool Has(string key) { return core.Has(key); }
		public T Get<T>(string key) { return core.Get<T>(key); }
		public void Set(string key, object value) { core.Set(key, value); }
		public IEnumerable<string> GetKeys() { return core.Keys(); }
		public TSelf this[string key] {
			get { return Wrap(core.Child(key)); }
			set { core.Set(key, value); }
		}
	}
}

namespace AyogoUnityClient {
	public class JSObject : BelvaviaUnityClient.Internal.JsonTree<JSObject> { }
}

namespace BelvaviaUnityClient {
	public class JSObject : Internal.JsonTree<JSObject> { }
}
