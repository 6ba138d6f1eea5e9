// Stand-in for the SimpleJSON parser the game's scripts use (JSON.Parse, JSONNode), handing the parsing on to Newtonsoft.Json.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON {
	public static class JSON {
		/// <summary>The tree of that JSON text, or null for empty text. Dates stay strings.</summary>
		public static JSONNode Parse(string aJSON) {
			if (aJSON == null || aJSON.Trim().Length == 0) return null;
			using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Decimal;
				return new JSONNode(JToken.ReadFrom(reader));
			}
		}
	}

	/// <summary>
	/// One value of the tree. A key or index that is not there gives an empty node: Count 0, Value
	/// and ToString() "", and null as a string. ToString() of a string value keeps its quotes.
	/// </summary>
	public class JSONNode {
		private readonly JToken token;

		internal JSONNode(JToken token) {
			this.token = token;
		}

		public JSONNode this[string aKey] {
			get {
				JObject o = token as JObject;
				JToken child = null;
				if (o != null && aKey != null) o.TryGetValue(aKey, out child);
				return new JSONNode(child);
			}
		}

		/// <summary>An array's element, or an object's value in the order the keys came.</summary>
		public JSONNode this[int aIndex] {
			get {
				JArray a = token as JArray;
				if (a != null) return new JSONNode(aIndex >= 0 && aIndex < a.Count ? a[aIndex] : null);
				JObject o = token as JObject;
				if (o != null) {
					int i = 0;
					foreach (JProperty p in o.Properties()) {
						if (i++ == aIndex) return new JSONNode(p.Value);
					}
				}
				return new JSONNode(null);
			}
		}

		public int Count {
			get {
				JArray a = token as JArray;
				if (a != null) return a.Count;
				JObject o = token as JObject;
				return o != null ? o.Count : 0;
			}
		}

		/// <summary>A plain value's text without quotes; "" for an object, an array or a missing node.</summary>
		public string Value {
			get {
				JValue v = token as JValue;
				if (v == null) return string.Empty;
				switch (v.Type) {
					case JTokenType.Null: return "null";
					case JTokenType.Boolean: return (bool)v.Value ? "true" : "false";
					case JTokenType.String: return (string)v.Value;
					default: return System.Convert.ToString(v.Value, CultureInfo.InvariantCulture);
				}
			}
		}

		public override string ToString() {
			if (token == null) return string.Empty;
			JValue v = token as JValue;
			if (v == null) return token.ToString(Formatting.None);
			return v.Type == JTokenType.String ? JsonConvert.ToString((string)v.Value) : Value;
		}

		public static implicit operator string(JSONNode d) {
			return d == null || d.token == null ? null : d.Value;
		}
	}
}
