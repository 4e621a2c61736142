// Stand-in for JSONData of the SimpleJSON library: one JSON string, number or boolean, kept as text.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONData : JSONNode
    {
        private enum Kind { String, Number, Bool }

        private readonly string m_Data;
        private Kind m_Kind;

        public JSONData(string aData)
        {
            m_Data = aData ?? "";
            m_Kind = Kind.String;
        }

        public JSONData(int aData)
        {
            m_Data = aData.ToString(CultureInfo.InvariantCulture);
            m_Kind = Kind.Number;
        }

        public JSONData(float aData)
        {
            m_Data = aData.ToString("R", CultureInfo.InvariantCulture);
            m_Kind = Kind.Number;
        }

        public JSONData(bool aData)
        {
            m_Data = aData ? "true" : "false";
            m_Kind = Kind.Bool;
        }

        internal static JSONData Number(string aNumber)
        {
            JSONData data = new JSONData(aNumber);
            data.m_Kind = Kind.Number;
            return data;
        }

        public override string Value
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Numbers and booleans are written unquoted here, while SimpleJSON's JSONData writes every
        /// value as a quoted string.
        /// </summary>
        internal override void Write(Utf8JsonWriter writer)
        {
            if (m_Kind == Kind.String)
                writer.WriteStringValue(m_Data);
            else
                writer.WriteRawValue(m_Data);
        }
    }
}
