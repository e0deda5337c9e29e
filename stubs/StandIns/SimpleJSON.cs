// Stand-in for SimpleJSON: JSONNode trees with the members the game calls; parsing hands on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string key] { get { return null; } set { } }
		public virtual JSONNode this[int index] { get { return null; } }
		public virtual string Value { get { return string.Empty; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public virtual int AsInt
		{
			get { return double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? (int)v : 0; }
			set { Value = value.ToString(); }
		}

		public virtual bool AsBool
		{
			get { return bool.TryParse(Value, out bool b) ? b : AsInt != 0; }
			set { Value = value ? "true" : "false"; }
		}

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d is null ? null : d.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (b is null) return a is null || a is JSONLazyCreator;
			if (b is string s) return !(a is null) && !(a is JSONLazyCreator) && a.Value == s;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		protected static string Quote(string s) { return JsonSerializer.Serialize(s); }

		internal static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass c = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject()) c[p.Name] = From(p.Value);
					return c;
				case JsonValueKind.Array:
					JSONArray a = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray()) a.Add(From(item));
					return a;
				case JsonValueKind.String:
					return new JSONData(e.GetString());
				default:
					return new JSONData(e.GetRawText());
			}
		}
	}

	public class JSONData : JSONNode
	{
		private string value;
		public JSONData(string value) { this.value = value; }
		public override string Value { get { return value; } set { this.value = value; } }
		public override string ToString() { return Quote(value); }
	}

	public class JSONClass : JSONNode
	{
		private readonly Dictionary<string, JSONNode> members = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get { return members.TryGetValue(key, out JSONNode n) ? n : new JSONLazyCreator(this, key); }
			set { members[key] = value; }
		}

		public override string ToString() { return "{" + string.Join(",", members.Select(m => Quote(m.Key) + ":" + m.Value.ToString())) + "}"; }
	}

	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> items = new List<JSONNode>();

		/// <summary>
		/// Read-only here. SimpleJSON's JSONArray also has an index setter that replaces an item,
		/// or appends one when the index is out of range. Its lazy creator for a missing index also
		/// appends on assignment, while this one has no parent and drops the value.
		/// </summary>
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(null, null); }
		}

		public void Add(JSONNode item) { items.Add(item); }
		public override int Count { get { return items.Count; } }
		public override string ToString() { return "[" + string.Join(",", items) + "]"; }
	}

	/// <summary>What a missing key gives: equal to null, and created in its parent when assigned.</summary>
	internal class JSONLazyCreator : JSONNode
	{
		private readonly JSONClass parent;
		private readonly string key;
		public JSONLazyCreator(JSONClass parent, string key) { this.parent = parent; this.key = key; }

		public override string Value
		{
			get { return string.Empty; }
			set { if (parent != null) parent[key] = new JSONData(value); }
		}

		public override JSONNode this[string name]
		{
			get { return new JSONLazyCreator(null, null); }
			set
			{
				JSONClass created = new JSONClass();
				created[name] = value;
				if (parent != null) parent[key] = created;
			}
		}

		public override string ToString() { return "null"; }
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			// the first value counts; like SimpleJSON, what follows it (such as a buffer's trailing NULs) does not
			Utf8JsonReader reader = new Utf8JsonReader(System.Text.Encoding.UTF8.GetBytes(text), new JsonReaderOptions { AllowMultipleValues = true });
			using (JsonDocument document = JsonDocument.ParseValue(ref reader)) return JSONNode.From(document.RootElement);
		}
	}
}
