/*
 * Loads the item_blueprint table into a static dictionary keyed by item id. Each row lists up to
 * four required items with counts, a required part item, a money cost and up to four made item
 * ids. GetEntry looks a row up and returns null when the id is absent.
 */
using System.Collections.Generic;
using CSVHelper;

public class ItemBlueprint
{
    public uint itemid;
    public string name;
    public char isdefault;
    public uint part;
    public uint[] needitemid = new uint[4];
    public uint[] needitemcount = new uint[4];
    public uint needpartitemid;
    public uint needpartitemnum;
    public uint needmoneytype;
    public uint needmoneynum;
    public uint[] makeitemid = new uint[4];

    public static Dictionary<uint, ItemBlueprint> mTemplateList = new Dictionary<uint, ItemBlueprint>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemBlueprint temp = new ItemBlueprint();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.itemid);
        temp.name = rowData[colIdx++];
        // isdefault keeps only the first character of its cell, or '0' when the cell is empty.
        // colIdx advances on the next line because this expression reads it twice.
        temp.isdefault = rowData[colIdx].Length > 0 ? rowData[colIdx][0] : '0';
        colIdx++;
        uint.TryParse(rowData[colIdx++], out temp.part);
        // Columns run itemid, name, isdefault, part, four ids, four counts, four single values,
        // then four made ids, which is 20 in all. A shorter row throws IndexOutOfRangeException.
        for (int i = 0; i < temp.needitemid.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.needitemid[i]);
        }
        for (int i = 0; i < temp.needitemcount.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.needitemcount[i]);
        }
        uint.TryParse(rowData[colIdx++], out temp.needpartitemid);
        uint.TryParse(rowData[colIdx++], out temp.needpartitemnum);
        uint.TryParse(rowData[colIdx++], out temp.needmoneytype);
        uint.TryParse(rowData[colIdx++], out temp.needmoneynum);
        for (int i = 0; i < temp.makeitemid.Length; ++i)
        {
            uint.TryParse(rowData[colIdx++], out temp.makeitemid[i]);
        }
        mTemplateList[temp.itemid] = temp;
    }

    public static string GetTableName()
    {
        return "item_blueprint";
    }

    public static ItemBlueprint GetEntry(uint itemId)
    {
        ItemBlueprint blueprint;
        mTemplateList.TryGetValue(itemId, out blueprint);
        return blueprint;
    }
}
