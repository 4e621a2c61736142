/*
 * Loads rows of the "benefit" table into the static mTemplateList, keyed by id. GetBenefitId then
 * scans that map to turn a benefit type and condition into a row id for the hero's class. Rows
 * must be loaded through CreateFromCsvRow before any lookup, otherwise the lookup finds nothing
 * and returns 0.
 */
using System.Collections.Generic;
using ZalleVik;

public class BenefitDef
{
	public enum EBENEFITTYPE
	{
		BENEFITTYPE_LEVEL = 1,
		BENEFITTYPE_ONLINE = 2,
		BENEFITTYPE_CONTINUES = 3,
		BENEFITTYPE_SIGN_IN = 4,
		BENEFITTYPE_FIRST_RECHARGE = 5,
		BENEFITTYPE_VIP = 6,
		BENEFITTYPE_EXCHANGE_GIFT = 7,
		BENEFITTYPE_EPIC_SUBCHAPTER = 8,
        BENEFITTYPE_FIRST_PAY_EVRYDAY = 9,
		BENEFITTYPE_COUNT = 10,
	}

	public enum EBENEFSTATE
	{
		EBENEFSTATE_HAD_GET = 0,
		EBENEFSTATE_CAN_GET = 1,
		EBENEFSTATE_CANT_GET = 2,
		EBENEFSTATE_COUNT = 3,
	}

    public class BenefitDefInfo : UIItemData
    {
        public uint id;
        public uint type;
        public uint condition;
        public uint need_class;
        public uint itemboxid;

        /// <summary>
        /// A row needs at least five columns or the indexing throws. A column that fails to parse
        /// leaves its field at 0, and a repeated id replaces the earlier row instead of throwing.
        /// </summary>
        public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
        {
            string[] line = csvRow.ToArray();
            if (line.Length > 0)
            {
                BenefitDefInfo bt = new BenefitDefInfo();
                int pIndex = 0;

                uint.TryParse(line[pIndex++], out bt.id);
                uint.TryParse(line[pIndex++], out bt.type);
                uint.TryParse(line[pIndex++], out bt.condition);
                uint.TryParse(line[pIndex++], out bt.need_class);
                uint.TryParse(line[pIndex++], out bt.itemboxid);
                mTemplateList[bt.id]=(bt);        
            }
        }

        /// <summary>
        /// A linear scan in which a row matches when type and condition agree and need_class is 0
        /// or equals Hero.MyHero.m_ChooseClass. With several matches, the key returned follows the
        /// dictionary's enumeration order. It returns 0 on a miss, so a row whose id is 0 cannot be
        /// told apart from no match.
        /// </summary>
        public static uint GetBenefitId(uint type, uint condition)
        {
            foreach (KeyValuePair<uint, BenefitDef.BenefitDefInfo> var in mTemplateList)
            {
                if (var.Value.type == type && condition == var.Value.condition)
                {
                    if (var.Value.need_class == 0)
                        return var.Key;
                    else if (var.Value.need_class == (uint)Hero.MyHero.m_ChooseClass)
                        return var.Key;
                }
            }
            return 0;
        }

        public static string GetTableName()
        {
            return "benefit";
        }

        public static Dictionary<uint, BenefitDef.BenefitDefInfo> mTemplateList = new Dictionary<uint, BenefitDef.BenefitDefInfo>();
    };
}
