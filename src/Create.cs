/*
 * Defines four small slot types and SpellCreation. SpellCreation.CreateFromCsvRow reads one row as
 * an id followed by fixed-size groups: cost items, cost currencies, created items and created
 * currencies. It then appends the filled record to a static list.
 */
using System.Collections.Generic;
using UnityEngine;


public class ItemCost 
{
    public uint itemId;
    public uint costNum;
}

public class CostSpecCur 
{
    public uint currencyId;
    public uint currencyCost;
}

public class ItemCreate 
{
    public uint itemId;
    public uint createNum;
    public uint createPer;
}

public class SpecCur 
{
    public uint currencyId;
    public uint currencyNum;
}

public class SpellCreation 
{
	public uint Id;
    public const uint MAX_ITEM_COST_KIND = 6;
    public const uint MAX_ITEM_CREATE_KIND = 6;
    public const uint MAX_COST_SPECIAL_CURRENCY_KIND = 5;
    public const uint MAX_SPECIAL_CURRENCY_KIND = 5;

    /// <summary>
    /// Loading fills every slot of these four arrays with a new object, so a blank slot holds zeros
    /// rather than null.
    /// </summary>
    private ItemCost[] itemCost = new ItemCost[MAX_ITEM_COST_KIND];	
	private CostSpecCur[] costSpecCur = new CostSpecCur[MAX_COST_SPECIAL_CURRENCY_KIND];		
    private ItemCreate[] itemCreate = new ItemCreate[MAX_ITEM_CREATE_KIND];			
	private SpecCur[] specCur = new SpecCur[MAX_SPECIAL_CURRENCY_KIND];				

    /// <summary>
    /// Reads 51 columns in order: Id, then 6 pairs of itemId and costNum, 5 pairs of currencyId and
    /// currencyCost, 6 triples of itemId, createNum and createPer, and 5 pairs of currencyId and
    /// currencyNum (1 + 12 + 10 + 18 + 10 = 51). A shorter row throws IndexOutOfRangeException
    /// partway through.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        SpellCreation myConfig = new SpellCreation();
        int index = 0;
        uint.TryParse(arrStr[index++], out myConfig.Id);
        for (int i = 0; i < SpellCreation.MAX_ITEM_COST_KIND; i++) {
            myConfig.itemCost[i] = new ItemCost();
            uint.TryParse(arrStr[index++], out myConfig.itemCost[i].itemId);
            uint.TryParse(arrStr[index++], out myConfig.itemCost[i].costNum);
        }
        for (int i = 0; i < SpellCreation.MAX_COST_SPECIAL_CURRENCY_KIND; i++) {
            myConfig.costSpecCur[i] = new CostSpecCur();
            uint.TryParse(arrStr[index++], out myConfig.costSpecCur[i].currencyId);
            uint.TryParse(arrStr[index++], out myConfig.costSpecCur[i].currencyCost);
        }
        for (int i = 0; i < SpellCreation.MAX_ITEM_CREATE_KIND; i++) {
            myConfig.itemCreate[i] = new ItemCreate();
            uint.TryParse(arrStr[index++], out myConfig.itemCreate[i].itemId);
            uint.TryParse(arrStr[index++], out myConfig.itemCreate[i].createNum);
            uint.TryParse(arrStr[index++], out myConfig.itemCreate[i].createPer);
        }
        for (int i = 0; i < SpellCreation.MAX_SPECIAL_CURRENCY_KIND; i++) {
            myConfig.specCur[i] = new SpecCur();
            uint.TryParse(arrStr[index++], out myConfig.specCur[i].currencyId);
            uint.TryParse(arrStr[index++], out myConfig.specCur[i].currencyNum);
        }
        
        // This is a list, not a dictionary, so rows that share an Id are all kept in file order.
        SpellCreation.mTemplateList.Add(myConfig);
    }
        
    static List<SpellCreation> mTemplateList = new List<SpellCreation>();
    public static string GetTableName(){return "spellcreation";}
}
