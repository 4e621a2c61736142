/*
 * Reads biaoju_proto rows, twelve cells each in the field order below, into mTemplateList.
 * BiaoJuSlot looks carts up there by id to show the name and tier colour.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Escort cart row keyed by cart id: name, colour (BiaoJuColorType), model, target npc, runs, the cost to start and the money and exp it pays.
public class BiaoJuProtoType : UIItemData
{
    public uint id;
    public uint _nameId;
    public uint _colorType;
    public uint _modeId;
    public uint _targetNpcId;
    public uint times;
    public uint bMoneyType;
    public uint bMoney;
    public uint _moneyId;
    public uint _money;
    public uint _exp;
    public uint _reviveTimes;

    public static Dictionary<uint, BiaoJuProtoType> mTemplateList = new Dictionary<uint, BiaoJuProtoType>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        // A non-empty row must hold at least twelve cells, since every field is read by position.
        // An empty row adds nothing.
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        BiaoJuProtoType temp = new BiaoJuProtoType();
        int colIdx = 0;
        // Each uint.TryParse that fails sets its field to 0 rather than stopping, so a bad cell
        // only zeroes that one field.
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp._nameId);
        uint.TryParse(rowData[colIdx++], out temp._colorType);
        uint.TryParse(rowData[colIdx++], out temp._modeId);
        uint.TryParse(rowData[colIdx++], out temp._targetNpcId);
        uint.TryParse(rowData[colIdx++], out temp.times);
        uint.TryParse(rowData[colIdx++], out temp.bMoneyType);
        uint.TryParse(rowData[colIdx++], out temp.bMoney);
        uint.TryParse(rowData[colIdx++], out temp._moneyId);
        uint.TryParse(rowData[colIdx++], out temp._money);
        uint.TryParse(rowData[colIdx++], out temp._exp);
        uint.TryParse(rowData[colIdx++], out temp._reviveTimes);
        // Indexing rather than Add lets a reloaded or repeated id overwrite the earlier entry
        // without throwing.
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "biaoju_proto";
    }
}
