// Stand-in for JSONClass of the SimpleJSON library: a JSON object, its members by key.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode node;
                // A missing key gives an empty JSONData here, while SimpleJSON's lazy node for it
                // equals null.
                return m_Dict.TryGetValue(aKey, out node) ? node : base[aKey];
            }
            set { m_Dict[aKey] = value; }
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, JSONNode> member in m_Dict)
            {
                writer.WritePropertyName(member.Key);
                member.Value.Write(writer);
            }
            writer.WriteEndObject();
        }
    }
}
