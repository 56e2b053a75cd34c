// Stand-in for the JSON library: reading JSON with System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (text == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text)) return JSONNode.Wrap(doc.RootElement.Clone());
            }
            catch (JsonException) { return null; }
        }
    }

    public class JSONNode
    {
        protected readonly JsonElement el;
        internal JSONNode(JsonElement e) { el = e; }

        internal static JSONNode Wrap(JsonElement e)
        {
            return e.ValueKind == JsonValueKind.Array ? new JSONArray(e) : new JSONNode(e);
        }

        JsonValueKind Kind { get { return el.ValueKind; } }
        bool IsNull { get { return Kind == JsonValueKind.Undefined || Kind == JsonValueKind.Null; } }

        /// <summary>
        /// Nodes here are read-only. In SimpleJSON this indexer also has a setter that adds or
        /// replaces a value.
        /// </summary>
        public JSONNode this[string key]
        {
            get
            {
                JsonElement v;
                return Kind == JsonValueKind.Object && el.TryGetProperty(key, out v) ? Wrap(v) : new JSONNode(default);
            }
        }

        public JSONNode this[int index]
        {
            get { return Kind == JsonValueKind.Array && index >= 0 && index < el.GetArrayLength() ? Wrap(el[index]) : new JSONNode(default); }
        }

        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String: return el.GetString();
                    case JsonValueKind.Number: return el.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return "";
                }
            }
        }

        double Number
        {
            get
            {
                double d;
                if (Kind == JsonValueKind.Number) return el.GetDouble();
                return Kind == JsonValueKind.String && double.TryParse(el.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public bool AsBool
        {
            get { return Kind == JsonValueKind.True || (Kind == JsonValueKind.String && string.Equals(el.GetString(), "true", System.StringComparison.OrdinalIgnoreCase)); }
        }

        public int AsInt { get { return (int)Number; } }
        public float AsFloat { get { return (float)Number; } }
        public JSONArray AsArray { get { return this as JSONArray; } }

        public int Count
        {
            get
            {
                if (Kind == JsonValueKind.Array) return el.GetArrayLength();
                int n = 0;
                if (Kind == JsonValueKind.Object) foreach (JsonProperty p in el.EnumerateObject()) n++;
                return n;
            }
        }

        /// <summary>
        /// Gives the source text as written, spacing included. SimpleJSON instead rebuilds compact
        /// JSON text from the node.
        /// </summary>
        public override string ToString() { return Kind == JsonValueKind.Undefined ? "" : el.GetRawText(); }

        static bool Nullish(object o) { return o is null || (o is JSONNode n && n.IsNull); }

        public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b) || (Nullish(a) && Nullish(b)); }
        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
        public override bool Equals(object o) { return this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement e) : base(e) { }
    }
}
