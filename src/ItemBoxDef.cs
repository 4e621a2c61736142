/*
 * Holds reward box definitions loaded from the item_box table into a static dictionary, and can
 * refill one instance from a network packet. CreateFromCsvRow and PacketTo read the fields in the
 * same order, so both sources must list them alike.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

// Reward box row keyed by box id: up to three currencies (amount and CurrencyType) and five items (id and count); PacketTo reads the same fields from a prize packet.
public class ItemBoxDef : UIItemData
{
    public uint id;
    public uint boxtype;
    public uint boxindex;
    public uint[] money = new uint[3];
    public uint[] moneyType = new uint[3];
    public uint[] itemid = new uint[5];
    public uint[] itemnum = new uint[5];

    public static Dictionary<uint, ItemBoxDef> mTemplateList = new Dictionary<uint, ItemBoxDef>();

    /// <summary>
    /// Reads 19 columns: id, boxtype, boxindex, three amounts, three currency types, five item ids
    /// and five counts. Amount i pairs by position with moneyType i, and unparsable cells stay 0.
    /// </summary>
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ItemBoxDef temp = new ItemBoxDef();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp.id);
        uint.TryParse(rowData[colIdx++], out temp.boxtype);
        uint.TryParse(rowData[colIdx++], out temp.boxindex);
        for (int i = 0; i < temp.money.Length; i++)
        {
            uint.TryParse(rowData[colIdx++], out temp.money[i]);
        }
        for (int i = 0; i < temp.moneyType.Length; i++)
        {
            uint.TryParse(rowData[colIdx++], out temp.moneyType[i]);
        }
        for (int i = 0; i < temp.itemid.Length; i++)
        {
            uint.TryParse(rowData[colIdx++], out temp.itemid[i]);
        }
        for (int i = 0; i < temp.itemnum.Length; i++)
        {
            uint.TryParse(rowData[colIdx++], out temp.itemnum[i]);
        }
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "item_box";
    }

    /// <summary>
    /// Overwrites this instance, id included, with values read from the packet. The loop bounds
    /// come from the preset array sizes, so exactly 3, 3, 5 and 5 values follow the first three. It
    /// does not add the box to mTemplateList.
    /// </summary>
    public void PacketTo(NetPacket packet)
    {
        packet.Read(out id);
        packet.Read(out boxtype);
        packet.Read(out boxindex);
        for (int i = 0; i < money.Length; i++)
        {
            packet.Read(out money[i]);
        }
        for (int i = 0; i < moneyType.Length; i++)
        {
            packet.Read(out moneyType[i]);
        }
        for (int i = 0; i < itemid.Length; i++)
        {
            packet.Read(out itemid[i]);
        }
        for (int i = 0; i < itemnum.Length; i++)
        {
            packet.Read(out itemnum[i]);
        }
    }
}
