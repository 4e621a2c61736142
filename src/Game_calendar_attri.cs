/*
 * Loads the game calendar attribute table into a static dictionary keyed by a signed id. Because
 * the rows are UIItemData, they can be handed to UI item lists.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class Game_calendar_attri : UIItemData
{
    public int id;
    public uint nameid;
    public uint desid;
    public uint iconid;
    public uint quality;
    public string beginTime;
    public string endTime;
    public uint needLv;
    public uint modelid;
    public uint taskType;
    public uint boxid;
    public string openForm;
    public string functionName;

    public static Dictionary<int, Game_calendar_attri> mTemplateList = new Dictionary<int, Game_calendar_attri>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        Game_calendar_attri temp = new Game_calendar_attri();
        int colIdx = 0;
        // The id is parsed as an int, unlike the other numeric columns, and a failed parse gives
        // 0.
        int.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nameid);
        uint.TryParse(rowData[colIdx++], out temp.desid);
        uint.TryParse(rowData[colIdx++], out temp.iconid);
        uint.TryParse(rowData[colIdx++], out temp.quality);
        // The begin and end times are kept as the raw cell text, not parsed into times.
        temp.beginTime = rowData[colIdx++];
        temp.endTime = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.needLv);
        uint.TryParse(rowData[colIdx++], out temp.modelid);
        uint.TryParse(rowData[colIdx++], out temp.taskType);
        uint.TryParse(rowData[colIdx++], out temp.boxid);
        // The form name and the function name are also stored as raw text, exactly as they appear
        // in the table.
        temp.openForm = rowData[colIdx++];
        temp.functionName = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "game_calendar_attri";
    }
}
