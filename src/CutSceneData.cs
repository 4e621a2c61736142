/*
 * Loads cutscene entries, each with a map id, a position, a Y rotation, two flags and a resource
 * id, into a public dictionary keyed by cutscene id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CutSceneData
{
    public static string GetTableName()
    {
        return "cutscene_proto";
    }

    /// <summary>
    /// Nine columns.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
	    string[] s = csvRow.ToArray();
	    if (s.Length == 0) return;

	    CutSceneData data = new CutSceneData();

	    int i = 0;

        uint.TryParse(s[i++], out data.id);
        uint.TryParse(s[i++], out data.mapid);
	    // Floats use the invariant culture with thousands separators allowed, so "1,234.5" parses
	    // as 1234.5 on any machine; a bad cell leaves 0.
	    float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.posX);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.posY);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.posZ);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out data.oritationY);
        // bool.TryParse accepts only "true" or "false" in any letter case, so a cell holding "1"
        // yields false.
        bool.TryParse(s[i++], out data.isaffectCamera);
        bool.TryParse(s[i++], out data.isLoop);
        uint.TryParse(s[i++], out data.resId);
	    // Add throws ArgumentException on a repeated id.
	    mTemplateList.Add(data.id, data);
    }

    public static Dictionary<uint, CutSceneData> mTemplateList = new Dictionary<uint, CutSceneData>();
    public uint id;
    public uint mapid;
    public float posX;
    public float posY;
    public float posZ;
    public float oritationY;
    public bool isaffectCamera;
    public bool isLoop;
    public uint resId; // 模型资源id
}
