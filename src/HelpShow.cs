using System.Collections.Generic;
using CSVHelper;

// A row of the help guides (HelpStrengthForm): a way to grow stronger, or a function, with its icon, name,
// the level that opens it, the fighting power it recommends and what its Go button opens (typeNum2 1: a
// form script, 2: an NPC id), as NewHelpFunctionTypeSlot shows it.
public class HelpShow
{
    public uint id;
    public uint type;
    public uint nameId;
    public string name;
    public uint level;
    public uint attribute;
    public uint typeNum2;
    public string openFrom;

    public static Dictionary<uint, HelpShow> mTemplateList = new Dictionary<uint, HelpShow>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        HelpShow temp = new HelpShow();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.type);
        uint.TryParse(rowData[colIdx++], out temp.nameId);
        temp.name = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.level);
        uint.TryParse(rowData[colIdx++], out temp.attribute);
        uint.TryParse(rowData[colIdx++], out temp.typeNum2);
        temp.openFrom = rowData[colIdx++];
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "help_show";
    }

    public enum HELP_FORM_TYPE
    {
        HELP_STRENGTH = 1,
        HELP_FUNCTION = 2,
    }
}
