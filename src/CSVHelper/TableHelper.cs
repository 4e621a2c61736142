/*
 * Loads '#'-separated text tables. CsvLoader fetches a named asset from ResourceManager, CsvHelper
 * decrypts its text with CryptHelper and reads it through CsvFileReader, and each parsed CsvRow
 * goes to the caller's CsvCreateFunc in order. ReadRow makes one row per line, while ReadPlayerRow
 * and ParsePlayerCSV treat all remaining text as a single row. CsvFileWriter writes rows in the
 * same '#' format that ReadRow reads back.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using UnityEngine;

namespace CSVHelper
{
    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(Stream stream)
            : base(stream)
        {
        }

        public CsvFileReader(string filename)
            : base(filename)
        {
        }

        /*CSV文件解析器*/
        public bool ReadRow(CsvRow row)
        {
            // A null line (end of stream) or an empty line ends reading, so a blank line stops
            // parsing of the rest of the file.
            row.LineText = ReadLine();
            if (String.IsNullOrEmpty(row.LineText))
                return false;
            int pos = 0;
            int rows = 0;
            while (pos < row.LineText.Length)
            {
                int old_pos = pos;
                while (pos < row.LineText.Length && row.LineText[pos] != '#')
                {
                    pos++;
                }
                // Fields are split on '#' with no quoting or escaping. Example: "a##b" gives "a",
                // "" and "b", while "a#b#" gives just "a" and "b" because a trailing '#' opens no
                // new field.
                string text = row.LineText.Substring(old_pos, pos - old_pos);

                // Existing entries are overwritten and any extras are trimmed below, so one CsvRow
                // can be reused across calls.
                if (rows < row.Count)
                    row[rows] = text;
                else
                    row.Add(text);
                rows++;

                while (pos < row.LineText.Length && row.LineText[pos] != '#')
                {
                    pos++;
                }

                if (pos < row.LineText.Length)
                {
                    pos++;
                }
            }
            while (row.Count > rows)
                row.RemoveAt(rows);

            // Any non-empty line yields at least one field, so this returns true for every
            // non-empty line.
            if (row.Count > 0)
                return true;
            return false;
        }

        public bool ReadPlayerRow(CsvRow row)
        {
            // Reads everything left in the stream as one row, so line breaks stay inside fields
            // and only '#' separates them.
            row.LineText = ReadToEnd();
            if (String.IsNullOrEmpty(row.LineText))
                return false;
            int pos = 0;
            int rows = 0;
            while (pos < row.LineText.Length)
            {
                int old_pos = pos;
                while (pos < row.LineText.Length && row.LineText[pos] != '#')
                {
                    pos++;
                }
                string text = row.LineText.Substring(old_pos, pos - old_pos);

                if (rows < row.Count)
                    row[rows] = text;
                else
                    row.Add(text);
                rows++;

                while (pos < row.LineText.Length && row.LineText[pos] != '#')
                {
                    pos++;
                }

                if (pos < row.LineText.Length)
                {
                    pos++;
                }
            }
            while (row.Count > rows)
                row.RemoveAt(rows);

            if (row.Count > 0)
                return true;
            return false;
        }
    }

    public class CsvFileWriter : StreamWriter
    {
        public CsvFileWriter(Stream stream)
            : base(stream)
        {
        }

        public CsvFileWriter(string filename)
            : base(filename)
        {
        }

        /*Main读取写入方式*/
        public void WriteRow(CsvRow row)
        {
            StringBuilder builder = new StringBuilder();

            bool first = true;
            foreach (string value in row)
            {
                if (!first)
                    builder.Append('#');
                builder.Append(value);
                first = false;
            }
            // Every value, the last included, is followed by '#'. For example, ["a","b"] becomes
            // "a#b#", which ReadRow reads back as the same two fields; an empty row writes an
            // empty line.
            if (!first)
                builder.Append('#');
            row.LineText = builder.ToString();
            WriteLine(row.LineText);
        }
    }

    public class CsvHelper
    {
        public CsvHelper()
        {
        }

        public static List<CsvRow> ParseCSV(TextAsset textAsset)
        {
            if (textAsset)
            {
                //解密
                string decrypt = CryptHelper.DecryptString(textAsset.text);


                // The decrypted string is re-encoded as UTF-8 so the StreamReader can read it line
                // by line from memory.
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(decrypt);

                CsvFileReader reader = new CsvFileReader(new MemoryStream(byteArray));
                List<CsvRow> _csvRows = new List<CsvRow>();
                CsvRow row;
                // A row is added before each read, so the list always ends with an empty CsvRow
                // from the final failed read, and the load callback receives it too.
                do
                {
                    row = new CsvRow();
                    _csvRows.Add(row);
                }
                while (reader.ReadRow(row));
                // The asset is unloaded after parsing, so the caller's TextAsset must not be used
                // again.
                Resources.UnloadAsset(textAsset);
                return _csvRows;
            }
            return null;
        }

        public static List<CsvRow> ParsePlayerCSV(TextAsset textAsset)
        {
            if (textAsset)
            {
                //解密
                string decrypt = CryptHelper.DecryptString(textAsset.text);


                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(decrypt);

                CsvFileReader reader = new CsvFileReader(new MemoryStream(byteArray));
                List<CsvRow> _csvRows = new List<CsvRow>();

                CsvRow row = new CsvRow();
                _csvRows.Add(row);
                // Exactly one row is returned; it is empty if the text was empty.
                reader.ReadPlayerRow(row);
                Resources.UnloadAsset(textAsset);
                return _csvRows;
            }
            return null;
        }
    }

    public class CsvLoader
    {
        public CsvCreateFunc _CsvCreateFunc;
        string _fileName;
        public CsvLoader()
        {
        }

        public void Load(string fileName, CsvCreateFunc createFunc)
        {
            _CsvCreateFunc = createFunc;
            _fileName = CryptHelper.UserMd5(fileName);

            UnityEngine.Object obj = ResourceManager.Instance.GetCsv(fileName);
            // If ResourceManager has no such asset, nothing is parsed and the callback is never
            // called.
            if (obj != null)
            {
                // This one file name is parsed as a single whole-text row; every other file is
                // parsed line by line.
                if (fileName == "player_agreement_ko")
                    Real_LoadPlayer(obj, null);
                else
                    Real_Load(obj, null);
            }
        }

        void Real_LoadPlayer(UnityEngine.Object textObject, LoadFinishedProcessor _customParams)
        {
            if (textObject != null)
            {
                List<CsvRow> _csvRows = CsvHelper.ParsePlayerCSV(textObject as TextAsset);
                for (int i = 0; i < _csvRows.Count; ++i)
                {
                    _CsvCreateFunc(_csvRows[i]);
                }
            }
        }

        void Real_Load(UnityEngine.Object textObject, LoadFinishedProcessor _customParams)
        {
            if (textObject != null)
            {
                List<CsvRow> _csvRows = CsvHelper.ParseCSV(textObject as TextAsset);
                for (int i = 0; i < _csvRows.Count; ++i)
                {
                    _CsvCreateFunc(_csvRows[i]);
                }
            }
        }

        public delegate void CsvCreateFunc(CsvRow csvRow);
    }

    public class CsvRow : List<string>
    {
        public CsvRow()
        {
        }

        public string LineText
        {
            get;
            set;
        }
    }
}
