using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class BiaoJuProtoType : UIItemData
{
    public uint id;

    public static Dictionary<uint, BiaoJuProtoType> mTemplateList = new Dictionary<uint, BiaoJuProtoType>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        BiaoJuProtoType temp = new BiaoJuProtoType();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "biao_ju_proto_type";
    }
}
