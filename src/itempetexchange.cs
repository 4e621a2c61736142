/*
 * Reads "item_pet_exchange" rows and registers each one twice: in mTemplateList under eggId and in
 * mTemplateList1 under soulItemId. The same object can therefore be reached from either id.
 */
using System.Collections.Generic;

public class ItemPetExchange
{

	public ItemPetExchange ()
	{

	}

	public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
	{
        string[] row = csvRow.ToArray();
        if (row.Length == 0)
            return;

        ItemPetExchange template = new ItemPetExchange();



        int index = 0;
        uint.TryParse(row[index++], out template.eggId);
        uint.TryParse(row[index++], out template.soulItemId);
        uint.TryParse(row[index++], out template.soulItemNum);
        uint.TryParse(row[index++], out template.needMoneyType);
        uint.TryParse(row[index++], out template.needMoneyNum);
        // Column 5 is skipped.
        index++;

        // Columns 6 to 11 fill the six petId slots.
        for (int i = 0; i < 6; ++i)
        {
            uint.TryParse(row[index++], out template.petId[i]);
        }
        // Skips columns 12 to 17, so needItemid comes from column 18 and needMoneyNum1 from column
        // 21. The row needs 22 columns.
        index += 6;

        uint.TryParse(row[index++], out template.needItemid);
        uint.TryParse(row[index++], out template.needItemNum);
        uint.TryParse(row[index++], out template.needMoneyType1);
        uint.TryParse(row[index++], out template.needMoneyNum1);


        // Both Add calls throw on a duplicate key. If the second throws, the row is already in
        // mTemplateList but missing from mTemplateList1.
        ItemPetExchange.mTemplateList.Add(template.eggId, template);
        ItemPetExchange.mTemplateList1.Add(template.soulItemId, template);


	}
	public static string GetTableName()
	{
        return "item_pet_exchange";
    }


    public uint eggId;
    public uint soulItemId;
    public uint soulItemNum;
    public uint needMoneyType;
    public uint needMoneyNum;

    public uint makesoulRate;
    public uint[] petId = new uint[6];
    public uint[] makePetRate = new uint[6];

    public uint needItemid;
    public uint needItemNum;
    public uint needMoneyType1;
    public uint needMoneyNum1;


    public static Dictionary<uint, ItemPetExchange> mTemplateList = new Dictionary<uint, ItemPetExchange>();
    public static Dictionary<uint, ItemPetExchange> mTemplateList1 = new Dictionary<uint, ItemPetExchange>();
}
