// Stand-in for JSONArray of the SimpleJSON library: a parsed JSON array, its items by index.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : base[aIndex]; }
        }

        public void Add(JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        internal override void Write(Utf8JsonWriter writer)
        {
            writer.WriteStartArray();
            foreach (JSONNode item in m_List)
                item.Write(writer);
            writer.WriteEndArray();
        }
    }
}
