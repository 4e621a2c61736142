/*
 * Loads rows of the "tutorial_trigger" table into mTemplateList, keyed by id. Each row holds a
 * trigger's type, value, target tutorial id, command text and two flags.
 */
using System.Collections.Generic;

public class TutorialTrigger
{
    public uint id;
    public uint triggerType;
    public uint triggerValue;
    public uint tutorialId;
    public string command;
    public uint active;
    public byte isServerTrigger;

    public static Dictionary<uint, TutorialTrigger> mTemplateList = new Dictionary<uint, TutorialTrigger>();

    public TutorialTrigger()
    { }
    /// <summary>
    /// A row needs seven columns, or the reads past the end throw. Numeric fields that fail to
    /// parse stay 0, and isServerTrigger also becomes 0 for any value above 255, since
    /// byte.TryParse rejects it. A repeated id overwrites the earlier entry.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] line = csvRow.ToArray();
        if (line.Length > 0)
        {
            TutorialTrigger template = new TutorialTrigger();
            int pIndex = 0;

            uint.TryParse(line[pIndex++], out template.id);

            uint.TryParse(line[pIndex++], out template.triggerType);
            uint.TryParse(line[pIndex++], out template.triggerValue);
            uint.TryParse(line[pIndex++], out template.tutorialId);
            template.command = line[pIndex++];
            uint.TryParse(line[pIndex++], out template.active);
            byte.TryParse(line[pIndex++], out template.isServerTrigger);

            mTemplateList[template.id] = template;
        }
    }

    public static string GetTableName()
    {
        return "tutorial_trigger";
    }
}
