/*
 * Collects "mete_proto" rows into a list in load order, with no keyed lookup. Each row holds seven
 * attribute ids and seven values at matching indices, along with level, map and requirement
 * fields.
 */
using System.Collections.Generic;

public class MeteProto
{
	// Use this for initialization
	public MeteProto ()
	{
        
	}

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        MeteProto template = new MeteProto();
        
        

        // Layout: 0 is id, 1 nextid, 2 des, 3 level, 4 mapid, 5 to 11 attrid and 12 to 18
        // attrvalue. Then 19 is needCultiveLevel, 20 needEpicProgress, 21 iconId and 22 nameId, so
        // a row needs 23 columns.
        int index = 0;
        uint.TryParse(row[index++], out template.id);
        uint.TryParse(row[index++], out template.nextid);
        template.des = row[index++];
        uint.TryParse(row[index++], out template.level);
        uint.TryParse(row[index++], out template.mapid);
        for (int i = 0; i < 7; ++i)
        {
            uint.TryParse(row[index++], out template.attrid[i]);
        }
        for (int k = 0; k < 7; ++k)
        {
            uint.TryParse(row[index++], out template.attrvalue[k]);
        }
        uint.TryParse(row[index++], out template.needCultiveLevel);
        uint.TryParse(row[index++], out template.needEpicProgress);
        uint.TryParse(row[index++], out template.iconId);
        uint.TryParse(row[index++], out template.nameId);

        // The list keeps duplicates, so finding a row by id means scanning it.
        MeteProto.mTemplateList.Add(template);
    }
    public static string GetTableName()
    {
        return "mete_proto";
    }

    public uint id;
    public uint nextid;
    public string des;
    public uint level;
    public uint mapid;
    public uint[] attrid = new uint[7];
    public uint[] attrvalue = new uint[7];
    public uint needCultiveLevel;
    public uint needEpicProgress;
    public uint iconId;
    public uint nameId;

    public static List<MeteProto> mTemplateList = new List<MeteProto>();
}
