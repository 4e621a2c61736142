/*
 * Loads the model_camera_offset table into mTemplateList; rows with no columns are skipped and a
 * repeated id replaces the earlier entry.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Table row keyed by its id; the code reads no other column.
public class ModelCameraOffset : UIItemData
{
    public uint id;

    public static Dictionary<uint, ModelCameraOffset> mTemplateList = new Dictionary<uint, ModelCameraOffset>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ModelCameraOffset temp = new ModelCameraOffset();
        int colIdx = 0;
        // A first column that fails to parse gives id 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "model_camera_offset";
    }
}
