/*
 * Stores "player_effect_new" rows by id, each made of seven uint columns followed by one text
 * column. GetEntry finds a row by id. GetEntryFromPlayerClass scans for the first row whose
 * playerClass matches. Both return null when nothing is found.
 */
using System.Collections.Generic;
using ZalleVik;


public class PlayerEffectNew
{
    public static Dictionary<uint, PlayerEffectNew> mTemplateList = new Dictionary<uint, PlayerEffectNew>();

    public PlayerEffectNew()
    {

    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] row = csvRow.ToArray();

        if (row.Length == 0) return;

        PlayerEffectNew template = new PlayerEffectNew();

        int index = 0;
        uint.TryParse(row[index++], out template.id);

        uint.TryParse(row[index++], out template.playerClass);

        uint.TryParse(row[index++], out template.weaponId);

        uint.TryParse(row[index++], out template.weaponLevel);

        uint.TryParse(row[index++], out template.wingId);

        uint.TryParse(row[index++], out template.hairId);

        uint.TryParse(row[index++], out template.bodyId);

        // Column 7 is kept as raw text.
        template.specialEffectName = row[index++];

        // Add throws ArgumentException if an id repeats.
        mTemplateList.Add(template.id, template);
    }

    public static string GetTableName()
    {
        return "player_effect_new";
    }

    /// <summary>
    /// The argument is matched against the id key, whatever the parameter is called.
    /// </summary>
    public static PlayerEffectNew GetEntry(uint itemId)
    {
        if (mTemplateList.ContainsKey(itemId))
        {
            return mTemplateList[itemId];
        }

        return null;
    }

    /// <summary>
    /// Returns the first matching row met while enumerating the dictionary, so only one row per
    /// class is reachable through this method.
    /// </summary>
    public static PlayerEffectNew GetEntryFromPlayerClass(uint  classType)
    {
        foreach (KeyValuePair<uint, PlayerEffectNew> kv in mTemplateList)
        {
            if (kv.Value.playerClass == classType)
            {
                return kv.Value;
            }
        }

        return null;
    }

    public uint id;
    public uint playerClass;
    public uint weaponId;
    public uint weaponLevel;
    public uint wingId;
    public uint hairId;
    public uint bodyId;
    public string specialEffectName;
}   
