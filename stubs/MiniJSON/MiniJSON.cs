// Stand-in for MiniJSON, the small JSON reader and writer the scripts bundle: parsing and writing
// are handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		/// <summary>
		/// Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or
		/// double; text that is not JSON gives null.
		/// </summary>
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				// A value followed by more text gives null here, while MiniJSON parses the first
				// value and ignores whatever follows it.
				using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
			}
			catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		/// <summary>Writes dictionaries, lists, strings, numbers and bools as JSON text.</summary>
		public static string Serialize(object obj) {
			MemoryStream stream = new MemoryStream();
			JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options)) Write(writer, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object obj) {
			if (obj == null) w.WriteNullValue();
			else if (obj is string) w.WriteStringValue((string)obj);
			else if (obj is bool) w.WriteBooleanValue((bool)obj);
			else if (obj is IDictionary) {
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj) {
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (obj is IEnumerable) {
				w.WriteStartArray();
				foreach (object item in (IEnumerable)obj) Write(w, item);
				w.WriteEndArray();
			}
			else if (obj is float || obj is double || obj is decimal)
				w.WriteRawValue(System.Convert.ToDouble(obj).ToString("R", CultureInfo.InvariantCulture));
			else if (obj is char) w.WriteStringValue(obj.ToString());
			else if (obj is System.IConvertible) w.WriteRawValue(System.Convert.ToString(obj, CultureInfo.InvariantCulture));
			else w.WriteStringValue(obj.ToString());
		}
	}
}
