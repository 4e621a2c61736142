/*
 * Tutorial steps from the tutorial_prototype table, stored by id, with nextId linking each step to
 * the one after it. CreateFromCsvRow fills the table fields by column order. The m_ fields at the
 * end are never read from CSV.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class TutorialPrototype
{
    public uint id;
    public uint nextId;
    public string command;
    public string excommand;
    public string des;
    public uint hintDir;
    public uint isClickAllArea;
    public uint showSfx;
    public uint free;
    public uint delay;
    public int triggertype;
    public string sound;

    public static Dictionary<uint, TutorialPrototype> mTemplateList = new Dictionary<uint, TutorialPrototype>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        TutorialPrototype temp = new TutorialPrototype();
        // Eleven columns are required; only the twelfth, sound, may be missing.
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.nextId);
        temp.command = rowData[colIdx++];
        temp.excommand = rowData[colIdx++];
        temp.des = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.hintDir);
        uint.TryParse(rowData[colIdx++], out temp.isClickAllArea);
        uint.TryParse(rowData[colIdx++], out temp.showSfx);
        uint.TryParse(rowData[colIdx++], out temp.free);
        uint.TryParse(rowData[colIdx++], out temp.delay);
        // triggertype is parsed as a signed int, unlike the other numbers.
        int.TryParse(rowData[colIdx++], out temp.triggertype);
        // The reader gives no field for an empty last column.
        temp.sound = colIdx < rowData.Length ? rowData[colIdx] : string.Empty;
        // A repeated id replaces the earlier step.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "tutorial_prototype";
    }

    // Filled while the tutorial runs, from command and excommand.
    public string m_command;
    public string[] m_paras;
    public FormType m_targetFormType;
    public bool m_NeedLock;
    public string m_checkBtnName;
    public bool m_checkBtnState;
    public int m_checkTutorailId;
}
