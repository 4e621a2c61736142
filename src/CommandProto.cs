/*
 * Loads the command_proto table into mTemplateList keyed by id. Each row gives an id, the id of
 * the next command and the command text.
 */
using System.Collections.Generic;
using CSVHelper;

public class CommandProto
{
    public uint id;
    public uint nextid;
    public string command;

    public static Dictionary<uint, CommandProto> mTemplateList = new Dictionary<uint, CommandProto>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        CommandProto temp = new CommandProto();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nextid);
        // A row with fewer than three columns throws on indexing. Empty or bad numeric fields
        // parse to 0, and a repeated id overwrites the earlier row.
        temp.command = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "command_proto";
    }
}
