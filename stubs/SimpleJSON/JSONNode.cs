// Stand-in for JSONNode of the SimpleJSON library: a JSON value with keyed and indexed access and
// typed reads, parsed and written as JSON text through System.Text.Json. A key or index that is not
// there reads as an empty value ("", 0, false).
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            // The base indexers give an empty JSONData in this stub, while SimpleJSON's base
            // JSONNode returns null.
            get { return new JSONData(""); }
            set { }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONData(""); }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int AsInt
        {
            get { return (int)AsDouble; }
        }

        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) && v;
            }
        }

        private double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
            }
        }

        internal abstract void Write(Utf8JsonWriter writer);

        /// <summary>
        /// This stub writes JSON text, while SimpleJSON's SaveToStream writes its own binary form,
        /// which its LoadFromStream reads back.
        /// </summary>
        public void SaveToStream(Stream aData)
        {
            using (Utf8JsonWriter writer = new Utf8JsonWriter(aData))
                Write(writer);
        }

        public static JSONNode LoadFromStream(Stream aData)
        {
            MemoryStream text = new MemoryStream();
            aData.CopyTo(text);
            // One value is read; what follows it (the tail of an older, longer save) is left alone.
            Utf8JsonReader reader = new Utf8JsonReader(new System.ReadOnlySpan<byte>(text.GetBuffer(), 0, (int)text.Length));
            using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
                return FromElement(doc.RootElement);
        }

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(aJSON))
                    return FromElement(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj[p.Name] = FromElement(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONData(e.GetBoolean());
                case JsonValueKind.Number:
                    return JSONData.Number(e.GetRawText());
                default:
                    return new JSONData("");
            }
        }
    }
}
