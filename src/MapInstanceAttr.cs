/*
 * Each CSV row is parsed column by column into one MapInstanceAttr and stored in the static map. A
 * later row with the same id replaces the earlier one.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Instance map row keyed by map id: kind, difficulty, entry needs, boss and the tips shown on entry and finish.
public class MapInstanceAttr : UIItemData
{
    public uint id;
    public uint mapType;
    public uint mapdiff;
    public uint maplevel;
    public uint needfnishinstanceid;
    public uint needMapPoint;
    /// <summary>
    /// The two arrays pair by index, so the item in needItemId[1] is counted by needItemNum[1].
    /// </summary>
    public uint[] needItemId = new uint[3];
    public uint[] needItemNum = new uint[3];
    public uint targetBossId;
    public uint keyCreatureId;
    public uint isStoryIns;
    public uint enterTip;
    public uint finishTip;

    public static Dictionary<uint, MapInstanceAttr> mTemplateList = new Dictionary<uint, MapInstanceAttr>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapInstanceAttr temp = new MapInstanceAttr();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.mapType);
        uint.TryParse(rowData[colIdx++], out temp.mapdiff);
        uint.TryParse(rowData[colIdx++], out temp.maplevel);
        uint.TryParse(rowData[colIdx++], out temp.needfnishinstanceid);
        uint.TryParse(rowData[colIdx++], out temp.needMapPoint);
        // The three ids are read first, then the three counts, so a row needs 6 + 3 + 3 + 5 = 17
        // columns. A non-empty row with fewer throws IndexOutOfRangeException.
        for (int i = 0; i < temp.needItemId.Length; i++)
        {
            uint.TryParse(rowData[colIdx++], out temp.needItemId[i]);
        }
        for (int i = 0; i < temp.needItemNum.Length; i++)
        {
            uint.TryParse(rowData[colIdx++], out temp.needItemNum[i]);
        }
        uint.TryParse(rowData[colIdx++], out temp.targetBossId);
        uint.TryParse(rowData[colIdx++], out temp.keyCreatureId);
        // isStoryIns is kept as a number, not a bool.
        uint.TryParse(rowData[colIdx++], out temp.isStoryIns);
        uint.TryParse(rowData[colIdx++], out temp.enterTip);
        // The tip ids are stored as numbers; an empty or non-numeric cell gives 0.
        uint.TryParse(rowData[colIdx++], out temp.finishTip);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_instance_attr";
    }
}
