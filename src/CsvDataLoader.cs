/*
 * Registers a CSV row factory for each of a fixed list of data tables, loads those tables one per
 * call so a caller can show progress, and then fills UnitDef's label arrays with language strings
 * looked up by id. The private constructor, reached only through Instance, fills three
 * name-to-factory maps. Base tables are loaded under their bare names. A second group is always
 * loaded under a language-suffixed name, and a third is loaded with the suffix only when the
 * language is not ZH. Callers run BeginLoad once, then UpdateLoad until it returns 1.0, then
 * EndLoad; the enumerators and counters these three share carry the position between calls.
 */
using System.Collections.Generic;
using CSVHelper;
class CsvDataLoader
{

	/// <summary>
	/// Holds the single instance; it stays null until Instance is first read.
	/// </summary>
	static CsvDataLoader mInstance = null;
	/// <summary>
	/// Dictionary.Add throws ArgumentException on a repeated key, so every GetTableName result must
	/// be unique within its map; a duplicate makes the first read of Instance throw.
	/// </summary>
	private CsvDataLoader ()
	{
		m_CSVFunc = new Dictionary<string, CsvLoader.CsvCreateFunc> ();

		// The constructor runs once per instance, so StringLang's shared template list is emptied
		// once, before any table is handed to the loader.
		StringLang.mTemplateList.Clear ();

		// 144 base tables are registered here, keyed by bare table name; UpdateLoad loads all of
		// them before any language table.
		m_CSVFunc.Add (MapInfo.GetTableName (), MapInfo.CreateFromCsvRow);
		m_CSVFunc.Add (MapSceneBound.GetTableName (), MapSceneBound.CreateFromCsvRow);
		m_CSVFunc.Add (MapEffectEvent.GetTableName (), MapEffectEvent.CreateFromCsvRow);
		m_CSVFunc.Add (ResourceNodeInfo.GetTableName (),ResourceNodeInfo.CreateFromCsvRow);
		m_CSVFunc.Add (ModelCameraOffset.GetTableName (), ModelCameraOffset.CreateFromCsvRow);
		m_CSVFunc.Add (JehadMap.GetTableName (), JehadMap.CreateFromCsvRow);
        m_CSVFunc.Add(Spell_Effect.GetTableName(), Spell_Effect.CreateFromCsvRow);
		m_CSVFunc.Add (Spell_Learn.GetTableName (), Spell_Learn.CreateFromCsvRow);
		m_CSVFunc.Add (SpellPrototype.GetTableName (), SpellPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (Spell_Cast.GetTableName (), Spell_Cast.CreateFromCsvRow);
		m_CSVFunc.Add (SpellExtra.GetTableName (), SpellExtra.CreateFromCsvRow);
		m_CSVFunc.Add (SpellWordProperty.GetTableName (), SpellWordProperty.CreateFromCsvRow);
		m_CSVFunc.Add (SpellWord.GetTableName (), SpellWord.CreateFromCsvRow);
		m_CSVFunc.Add (ItemPrototype.GetTableName (),ItemPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (ItemEffect.GetTableName (), ItemEffect.CreateFromCsvRow);
        m_CSVFunc.Add(ItemEquip.GetTableName(), ItemEquip.CreateFromCsvRow);
		m_CSVFunc.Add (TeleportPrototype.GetTableName (), TeleportPrototype.CreateFromCsvRow);
        m_CSVFunc.Add(HeroCreateInfo.GetTableName(), HeroCreateInfo.CreateFromCsvRow);
		m_CSVFunc.Add (MapAreaName.GetTableName (), MapAreaName.CreateFromCsvRow);
		m_CSVFunc.Add (RandomName.GetTableName (), RandomName.CreateFromCsvRow);
		m_CSVFunc.Add (ResourceTextureInfo.GetTableName (), ResourceTextureInfo.CreateFromCsvRow);
		m_CSVFunc.Add (ResourceSoundInfo.GetTableName (), ResourceSoundInfo.CreateFromCsvRow);
		m_CSVFunc.Add (QuestPrototype.GetTableName (), QuestPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (RewardTaskPrize.GetTableName (),RewardTaskPrize.CreateFromCsvRow);
		m_CSVFunc.Add (NpcPrototype.GetTableName (), NpcPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (CreaturePrototype.GetTableName (), CreaturePrototype.CreateFromCsvRow);
        m_CSVFunc.Add(stUnitAttribute.GetTableName(), stUnitAttribute.CreateFromCsvRow);
		m_CSVFunc.Add (TitleItem.GetTableName (), TitleItem.CreateFromCsvRow);
		m_CSVFunc.Add (MapInstanceAttr.GetTableName (), MapInstanceAttr.CreateFromCsvRow);
		m_CSVFunc.Add (SpawnPointPrototype.GetTableName (), SpawnPointPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (AreaTriggerObjectPrototype.GetTableName (), AreaTriggerObjectPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (InstanceReward.GetTableName (), InstanceReward.CreateFromCsvRow);
		m_CSVFunc.Add (EquipStrengthenActivate.GetTableName (), EquipStrengthenActivate.CreateFromCsvRow);
		m_CSVFunc.Add (MinePrototype.GetTableName (), MinePrototype.CreateFromCsvRow);
		m_CSVFunc.Add (MapLevel.GetTableName (), MapLevel.CreateFromCsvRow);
		m_CSVFunc.Add (ItemEquipUpgrade.GetTableName (), ItemEquipUpgrade.CreateFromCsvRow);
		m_CSVFunc.Add (ItemWashConsume.GetTableName (), ItemWashConsume.CreateFromCsvRow);
		m_CSVFunc.Add (ItemEquipWashInterval.GetTableName (), ItemEquipWashInterval.CreateFromCsvRow);
		m_CSVFunc.Add (Item_equip_upgrade_quality.GetTableName (), Item_equip_upgrade_quality.CreateFromCsvRow);
		m_CSVFunc.Add (RealmPrototype.GetTableName (), RealmPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (TutorialPrototype.GetTableName (), TutorialPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (CommandProto.GetTableName (), CommandProto.CreateFromCsvRow);
		m_CSVFunc.Add (BenefitDef.BenefitDefInfo.GetTableName (), BenefitDef.BenefitDefInfo.CreateFromCsvRow);
		m_CSVFunc.Add (ItemTalismanUpgrade.GetTableName (), ItemTalismanUpgrade.CreateFromCsvRow);
		m_CSVFunc.Add (ItemTalismanUpgradeQuality.GetTableName (), ItemTalismanUpgradeQuality.CreateFromCsvRow);
		m_CSVFunc.Add (QuestRewardExt.GetTableName (), QuestRewardExt.CreateFromCsvRow);
		m_CSVFunc.Add (QuestStar.GetTableName (), QuestStar.CreateFromCsvRow);
		m_CSVFunc.Add (LoadingTips.GetTableName (), LoadingTips.CreateFromCsvRow);
		m_CSVFunc.Add (BornPoint.GetTableName (), BornPoint.CreateFromCsvRow);
		m_CSVFunc.Add (stPlayerBaseInfo.GetTableName (), stPlayerBaseInfo.CreateFromCsvRow);
		m_CSVFunc.Add (VipBenefitDef.GetTableName (), VipBenefitDef.CreateFromCsvRow);
		m_CSVFunc.Add (GangLevelConfig.GetTableName (), GangLevelConfig.CreateFromCsvRow);
		m_CSVFunc.Add (GG_EverydayMustDo.GetTableName (), GG_EverydayMustDo.CreateFromCsvRow);
		m_CSVFunc.Add (GG_EverydayMustDoGift.GetTableName (), GG_EverydayMustDoGift.CreateFromCsvRow);
		m_CSVFunc.Add (GangDineConfig.GetTableName (), GangDineConfig.CreateFromCsvRow);
		m_CSVFunc.Add (ItemMount.GetTableName (), ItemMount.CreateFromCsvRow);
		m_CSVFunc.Add (ItemStainConsume.GetTableName (), ItemStainConsume.CreateFromCsvRow);
		m_CSVFunc.Add (ItemGemMounting.GetTableName (), ItemGemMounting.CreateFromCsvRow);
		m_CSVFunc.Add (StringPopo.GetTableName (), StringPopo.CreateFromCsvRow);
		m_CSVFunc.Add (ItemFormula.GetTableName (), ItemFormula.CreateFromCsvRow);
		m_CSVFunc.Add (PlayerEffectNew.GetTableName (), PlayerEffectNew.CreateFromCsvRow);
		m_CSVFunc.Add (StaticObjectPrototype.GetTableName (), StaticObjectPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (GangBossConfig.GetTableName (), GangBossConfig.CreateFromCsvRow);
		m_CSVFunc.Add (GangBossReward.GetTableName (), GangBossReward.CreateFromCsvRow);
		m_CSVFunc.Add (ItemSyntheticBase.GetTableName (), ItemSyntheticBase.CreateFromCsvRow);
		m_CSVFunc.Add (ItemSyntheticMaterial.GetTableName (), ItemSyntheticMaterial.CreateFromCsvRow);
		m_CSVFunc.Add (stWorldBoss.GetTableName (), stWorldBoss.CreateFromCsvRow);
		m_CSVFunc.Add (VipService.GetTableName (), VipService.CreateFromCsvRow);
		m_CSVFunc.Add (Struct_ModuleConfig.GetTableName (), Struct_ModuleConfig.CreateFromCsvRow);
		m_CSVFunc.Add (HelpShow.GetTableName (), HelpShow.CreateFromCsvRow);
		m_CSVFunc.Add (PlayerAgreement.GetTableName (), PlayerAgreement.CreateFromCsvRow);
		m_CSVFunc.Add (FunctionUnlockLimit.GetTableName (), FunctionUnlockLimit.CreateFromCsvRow);
		m_CSVFunc.Add (RemarkScoreDef.GetTableName (), RemarkScoreDef.CreateFromCsvRow);
		m_CSVFunc.Add (RemarkScoreSubDef.GetTableName (), RemarkScoreSubDef.CreateFromCsvRow);
		m_CSVFunc.Add (Player_paragon_info.GetTableName (), Player_paragon_info.CreateFromCsvRow);
		m_CSVFunc.Add (Player_paragon_attributeinfo.GetTableName (), Player_paragon_attributeinfo.CreateFromCsvRow);
		m_CSVFunc.Add (ClassAddPoint.GetTableName (), ClassAddPoint.CreateFromCsvRow);
		m_CSVFunc.Add (AttributeInfo.GetTableName (), AttributeInfo.CreateFromCsvRow);
		m_CSVFunc.Add (Theroadofniubicontent.GetTableName (), Theroadofniubicontent.CreateFromCsvRow);
		m_CSVFunc.Add (BiaoJuProtoType.GetTableName (), BiaoJuProtoType.CreateFromCsvRow);
		m_CSVFunc.Add (BiaoJuLevel.GetTableName (), BiaoJuLevel.CreateFromCsvRow);
		m_CSVFunc.Add (ItemStarActive.GetTableName (), ItemStarActive.CreateFromCsvRow);
		m_CSVFunc.Add (ItemSoul.GetTableName (), ItemSoul.CreateFromCsvRow);
		m_CSVFunc.Add (ItemGem.GetTableName (), ItemGem.CreateFromCsvRow);
		m_CSVFunc.Add (ItemGemActive.GetTableName (), ItemGemActive.CreateFromCsvRow);
		m_CSVFunc.Add (ItemActiveAttr.GetTableName (), ItemActiveAttr.CreateFromCsvRow);
		m_CSVFunc.Add (ItemWashLimit.GetTableName (), ItemWashLimit.CreateFromCsvRow);
		m_CSVFunc.Add (PlayerCultivateRealm.GetTableName (), PlayerCultivateRealm.CreateFromCsvRow);         
		m_CSVFunc.Add (PlayerCultivate.GetTableName (), PlayerCultivate.CreateFromCsvRow);
		m_CSVFunc.Add (ItemBlueprint.GetTableName (), ItemBlueprint.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemStrengthConfig.GetTableName (), ItemStrengthConfig.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemWingEffect.GetTableName (), ItemWingEffect.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemWing.GetTableName (), ItemWing.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemPrefix.GetTableName (), ItemPrefix.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemBlueprintBook.GetTableName (), ItemBlueprintBook.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemBlueprintGem.GetTableName (), ItemBlueprintGem.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemGemSlotActive.GetTableName (), ItemGemSlotActive.CreateFromCsvRow);  
		m_CSVFunc.Add (Exchange_rate.GetTableName (), Exchange_rate.CreateFromCsvRow);  
		m_CSVFunc.Add (RewardItemEnergy.GetTableName (), RewardItemEnergy.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemMedicineExchange.GetTableName (), ItemMedicineExchange.CreateFromCsvRow);  
		m_CSVFunc.Add (ItemGuide.GetTableName (), ItemGuide.CreateFromCsvRow);  
		m_CSVFunc.Add (NpcGuide.GetTableName (), NpcGuide.CreateFromCsvRow);  
		m_CSVFunc.Add (Map_great_rift.GetTableName (), Map_great_rift.CreateFromCsvRow);  
		m_CSVFunc.Add (RiskPrototype.GetTableName (), RiskPrototype.CreateFromCsvRow);  
		m_CSVFunc.Add (AchievementProto.GetTableName (), AchievementProto.CreateFromCsvRow);
		m_CSVFunc.Add (AchievementGPGS.GetTableName (), AchievementGPGS.CreateFromCsvRow);
		m_CSVFunc.Add (AchievementReward.GetTableName (), AchievementReward.CreateFromCsvRow);
		m_CSVFunc.Add (ArenaReward.GetTableName (), ArenaReward.CreateFromCsvRow);
		m_CSVFunc.Add (auction_info.GetTableName (), auction_info.CreateFromCsvRow);
		m_CSVFunc.Add (MapVIP.GetTableName (), MapVIP.CreateFromCsvRow);
		m_CSVFunc.Add (ItemPet.GetTableName (), ItemPet.CreateFromCsvRow);
		m_CSVFunc.Add (MeteProto.GetTableName (), MeteProto.CreateFromCsvRow);
		m_CSVFunc.Add (ItemPetLevel.GetTableName (), ItemPetLevel.CreateFromCsvRow);
		m_CSVFunc.Add (ItemPetTalent.GetTableName (), ItemPetTalent.CreateFromCsvRow);
		m_CSVFunc.Add (ItemPetQuality.GetTableName (), ItemPetQuality.CreateFromCsvRow);
		m_CSVFunc.Add (ItemPetSpell.GetTableName (), ItemPetSpell.CreateFromCsvRow);
		m_CSVFunc.Add (Item_egg_group.GetTableName (), Item_egg_group.CreateFromCsvRow);
		m_CSVFunc.Add (WingPrototype.GetTableName (), WingPrototype.CreateFromCsvRow);
		m_CSVFunc.Add (HelpPoint.GetTableName (), HelpPoint.CreateFromCsvRow);
		m_CSVFunc.Add (TutorialTrigger.GetTableName (), TutorialTrigger.CreateFromCsvRow);
		m_CSVFunc.Add (ItemEgg.GetTableName (), ItemEgg.CreateFromCsvRow);
		m_CSVFunc.Add (ItemEggMaterial.GetTableName (), ItemEggMaterial.CreateFromCsvRow);
		m_CSVFunc.Add (EpicInstance.GetTableName (), EpicInstance.CreateFromCsvRow);
		m_CSVFunc.Add (EpicCapterReward.GetTableName (), EpicCapterReward.CreateFromCsvRow);
		m_CSVFunc.Add (GangMapInstance.GetTableName (), GangMapInstance.CreateFromCsvRow);
		m_CSVFunc.Add (item_pet_book.GetTableName (), item_pet_book.CreateFromCsvRow);
		m_CSVFunc.Add (FAQ.GetTableName (), FAQ.CreateFromCsvRow);
		m_CSVFunc.Add (ClientScriptsDef.GetTableName (), ClientScriptsDef.CreateFromCsvRow);
		m_CSVFunc.Add (ManorConfig.GetTableName (), ManorConfig.CreateFromCsvRow);
		m_CSVFunc.Add (ItemPetExchange.GetTableName (), ItemPetExchange.CreateFromCsvRow);
		m_CSVFunc.Add (Game_calendar.GetTableName (), Game_calendar.CreateFromCsvRow);
		m_CSVFunc.Add (Game_calendar_attri.GetTableName (), Game_calendar_attri.CreateFromCsvRow);
		m_CSVFunc.Add (GlobalVar.GetTableName (), GlobalVar.CreateFromCsvRow);
		m_CSVFunc.Add (GangGoods.GetTableName (), GangGoods.CreateFromCsvRow);
		m_CSVFunc.Add (ShopBindDiamond.GetTableName (), ShopBindDiamond.CreateFromCsvRow);
		m_CSVFunc.Add (DemonLevel.GetTableName (), DemonLevel.CreateFromCsvRow);
		m_CSVFunc.Add (ItemAuction.GetTableName (), ItemAuction.CreateFromCsvRow);
		m_CSVFunc.Add (ItemAuctionEx.GetTableName (), ItemAuctionEx.CreateFromCsvRow);
		m_CSVFunc.Add (QuestAnswer.GetTableName (), QuestAnswer.CreateFromCsvRow);
		m_CSVFunc.Add (QuestFillPicture.GetTableName (), QuestFillPicture.CreateFromCsvRow);
		m_CSVFunc.Add (HeroCreateInfo_spellDes.GetTableName (), HeroCreateInfo_spellDes.CreateFromCsvRow);
		m_CSVFunc.Add (WeaponDecorate.GetTableName (), WeaponDecorate.CreateFromCsvRow);
		m_CSVFunc.Add (WeaponDecorateFight.GetTableName (), WeaponDecorateFight.CreateFromCsvRow);
        m_CSVFunc.Add(ActivityChargeRank.GetTableName(), ActivityChargeRank.CreateFromCsvRow);


		// 13 tables are loaded with DataManager.Instance.lang appended to the name, and only when
		// DataManager.eLang is not ZH; they come last in the load order.
		m_Lang = new Dictionary<string, CsvLoader.CsvCreateFunc>();

		m_Lang.Add (TutorialString.GetTableName (),TutorialString.CreateFromCsvRow);
		m_Lang.Add (AttributeString.GetTableName (),AttributeString.CreateFromCsvRow);
		m_Lang.Add (TitleItemString.GetTableName (),TitleItemString.CreateFromCsvRow);
		m_Lang.Add (SpellString.GetTableName (),SpellString.CreateFromCsvRow);
		m_Lang.Add (RealmPrototypeString.GetTableName (), RealmPrototypeString.CreateFromCsvRow);
		m_Lang.Add (MapLevelString.GetTableName (), MapLevelString.CreateFromCsvRow);
		m_Lang.Add (SpellLearnString.GetTableName (), SpellLearnString.CreateFromCsvRow);
		m_Lang.Add (HeroCreateInfoString.GetTableName (), HeroCreateInfoString.CreateFromCsvRow);
		m_Lang.Add (ItemBlueprintString.GetTableName (), ItemBlueprintString.CreateFromCsvRow);
		m_Lang.Add (Struct_Language.GetTableName (), Struct_Language.CreateFromCsvRow);
		m_Lang.Add (HelpShowString.GetTableName (), HelpShowString.CreateFromCsvRow);
		m_Lang.Add (RandomNameString.GetTableName (), RandomNameString.CreateFromCsvRow);
		m_Lang.Add (QuestAnswerString.GetTableName (), QuestAnswerString.CreateFromCsvRow);

		// 9 tables are loaded with the language suffix for every language, after the base tables
		// and before m_Lang.
		m_LangMul = new Dictionary<string, CsvLoader.CsvCreateFunc> ();
		m_LangMul.Add (ChatMenu.GetTableName (), ChatMenu.CreateFromCsvRow);
		m_LangMul.Add (StringQuest.GetTableName (), StringQuest.CreateFromCsvRow);
		m_LangMul.Add (StringLang.GetTableName (), StringLang.CreateFromCsvRow);		
		m_LangMul.Add (Achievement.GetTableName (), Achievement.CreateFromCsvRow);	
		m_LangMul.Add (CharacterStarEquip.GetTableName (), CharacterStarEquip.CreateFromCsvRow);	
		m_LangMul.Add (ShopItem.GetTableName (), ShopItem.CreateFromCsvRow);	
		m_LangMul.Add (Loot_items.GetTableName (), Loot_items.CreateFromCsvRow);	
		m_LangMul.Add (Loot_relation.GetTableName (), Loot_relation.CreateFromCsvRow);	
		m_LangMul.Add (ItemBoxDef.GetTableName (), ItemBoxDef.CreateFromCsvRow);
	}

	/// <summary>
	/// Builds the loader on the first read and returns that same object afterwards, so the table
	/// registration in the constructor happens once.
	/// </summary>
	public static CsvDataLoader Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new CsvDataLoader();
			}
			
			return mInstance;
		}
	}

	/// <summary>
	/// Copies localized labels into UnitDef's static arrays, mostly from runs of consecutive string
	/// ids where cell i reads base id plus i.
	/// </summary>
	private void InitString()
	{
		// Stops at 15 cells or the array length, whichever is smaller; for example, i = 3 reads id
		// 98335043.
		for(uint i = 0; i < 15 && i < UnitDef.FIGHT_ATTRIBUTES.Length; i++)
		{
			UnitDef.FIGHT_ATTRIBUTES[i] = DataManager.GetStringLangById(98335040u + i);
		}
		
		// Cells that are not assigned in this block keep whatever UnitDef gave them.
		UnitDef.GANG_UPDATE_PARAM_NAME[0][0] = DataManager.GetStringLangById(98335091);
		// A chained assignment evaluates from right to left, so one lookup fills both [1][0] and
		// [1][1] with the same string.
		UnitDef.GANG_UPDATE_PARAM_NAME[1][1] = UnitDef.GANG_UPDATE_PARAM_NAME[1][0] = DataManager.GetStringLangById(98335092);
		UnitDef.GANG_UPDATE_PARAM_NAME[2][0] = UnitDef.GANG_UPDATE_PARAM_NAME[2][1] = DataManager.GetStringLangById(98335093);
		UnitDef.GANG_UPDATE_PARAM_NAME[2][2] = DataManager.GetStringLangById(98335094);
		UnitDef.GANG_UPDATE_PARAM_NAME[2][4] = DataManager.GetStringLangById(98335095);
		UnitDef.GANG_UPDATE_PARAM_NAME[3][0] =  DataManager.GetStringLangById(98335096);
		UnitDef.GANG_UPDATE_PARAM_NAME[3][1] =  DataManager.GetStringLangById(98335097);
		// This uses the same id as [2][2], so both cells show the same text.
		UnitDef.GANG_UPDATE_PARAM_NAME[4][0] = DataManager.GetStringLangById(98335094);
		// These lines copy from cells already filled above. They must stay after the assignments
		// to [4][0] and [3][0]; moved earlier, they would copy whatever those cells held before.
		UnitDef.GANG_UPDATE_PARAM_NAME[5][0] = UnitDef.GANG_UPDATE_PARAM_NAME[4][0];
		UnitDef.GANG_UPDATE_PARAM_NAME[5][1] = UnitDef.GANG_UPDATE_PARAM_NAME[3][0];
		UnitDef.GANG_UPDATE_PARAM_NAME[5][2] = UnitDef.GANG_UPDATE_PARAM_NAME[4][0];
		UnitDef.GANG_UPDATE_PARAM_NAME[5][3] = UnitDef.GANG_UPDATE_PARAM_NAME[3][0];
		// [5][1] was copied from [3][0], so [6][0] through [14][0] and [15][0] all end up with the
		// [3][0] string.
		UnitDef.GANG_UPDATE_PARAM_NAME[6][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[6][1] = DataManager.GetStringLangById(98335098);
		UnitDef.GANG_UPDATE_PARAM_NAME[7][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[8][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[9][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[10][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[11][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[12][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[13][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[14][0] = UnitDef.GANG_UPDATE_PARAM_NAME[5][1];
		UnitDef.GANG_UPDATE_PARAM_NAME[15][0] = UnitDef.GANG_UPDATE_PARAM_NAME[3][0];
		UnitDef.GANG_UPDATE_PARAM_NAME[15][1] = DataManager.GetStringLangById(98335099);
		UnitDef.GANG_UPDATE_PARAM_NAME[15][2] = DataManager.GetStringLangById(98335100);

		// Fills every cell, one id per cell; cell 2, for example, reads 98335103.
		for(uint i = 0; i < UnitDef.LeagueRoundStr.Length; i++)
		{
			UnitDef.LeagueRoundStr[i] = DataManager.GetStringLangById(98335101 + i);
		}

		// Length-2 is a signed int, and comparing it with uint i widens both to long. An array
		// shorter than 2 therefore skips the loop instead of wrapping around. With 8 cells, i runs
		// 0 to 5 and reads ids 98335116 to 98335121, and cell 7 is left as it was.
		for(uint i = 0; i < UnitDef.qualityName.Length-2; i++)
		{
			UnitDef.qualityName[i] = DataManager.GetStringLangById(98335116 + i);
		}
		// Cell 6 is set by a fixed index, so the array needs at least 7 cells or this line throws
		// IndexOutOfRangeException.
		UnitDef.qualityName[6] = DataManager.GetStringLangById(98335121);



		// Fills every cell with consecutive ids starting at the base.
		for(uint i = 0; i < UnitDef.GameMode.Length; i++)
		{
			UnitDef.GameMode[i] = DataManager.GetStringLangById(98335185 + i);
		}


		// Fills all cells but the last from consecutive ids. With 6 cells, cells 0 to 4 get ids
		// 98335016 to 98335020.
		for(uint i = 0; i < UnitDef.Auction_Item_Type_Name.Length-1; i++)
		{
			UnitDef.Auction_Item_Type_Name[i] = DataManager.GetStringLangById(98335016 + i);
		}
		// The last cell always takes its own id, whatever the length. An empty array would make
		// this index -1 and throw.
		UnitDef.Auction_Item_Type_Name[UnitDef.Auction_Item_Type_Name.Length-1] = DataManager.GetStringLangById(98335023);


		UnitDef.GANG_UPDATE_ATTRIBUTE[0][0] = DataManager.GetStringLangById(98335071);
		UnitDef.GANG_UPDATE_ATTRIBUTE[1][0] = DataManager.GetStringLangById(98335072);
		UnitDef.GANG_UPDATE_ATTRIBUTE[1][1] = DataManager.GetStringLangById(98335073);
		UnitDef.GANG_UPDATE_ATTRIBUTE[2][0] = DataManager.GetStringLangById(98335074);
		UnitDef.GANG_UPDATE_ATTRIBUTE[2][1] = DataManager.GetStringLangById(98335075);
		UnitDef.GANG_UPDATE_ATTRIBUTE[2][2] = DataManager.GetStringLangById(98335076);
		UnitDef.GANG_UPDATE_ATTRIBUTE[2][3] = DataManager.GetStringLangById(98335077);
		UnitDef.GANG_UPDATE_ATTRIBUTE[2][4] = DataManager.GetStringLangById(98335078);
		UnitDef.GANG_UPDATE_ATTRIBUTE[3][0] = DataManager.GetStringLangById(98335079);
		UnitDef.GANG_UPDATE_ATTRIBUTE[3][1] = DataManager.GetStringLangById(98335080);
		UnitDef.GANG_UPDATE_ATTRIBUTE[4][0] = DataManager.GetStringLangById(98335081);
		UnitDef.GANG_UPDATE_ATTRIBUTE[5][0] = DataManager.GetStringLangById(98335082);
		UnitDef.GANG_UPDATE_ATTRIBUTE[5][1] = DataManager.GetStringLangById(98335294);
		UnitDef.GANG_UPDATE_ATTRIBUTE[5][2] = DataManager.GetStringLangById(98335083);
		UnitDef.GANG_UPDATE_ATTRIBUTE[5][3] = DataManager.GetStringLangById(98335084);
		UnitDef.GANG_UPDATE_ATTRIBUTE[6][0] = DataManager.GetStringLangById(98335085);
		UnitDef.GANG_UPDATE_ATTRIBUTE[6][1] = DataManager.GetStringLangById(98335086);
		// One lookup, passed along the chain from right to left, fills column 0 of rows 7 through
		// 14.
		UnitDef.GANG_UPDATE_ATTRIBUTE[7][0] = UnitDef.GANG_UPDATE_ATTRIBUTE[8][0] = UnitDef.GANG_UPDATE_ATTRIBUTE[9][0] = UnitDef.GANG_UPDATE_ATTRIBUTE[10][0] = UnitDef.GANG_UPDATE_ATTRIBUTE[11][0] = UnitDef.GANG_UPDATE_ATTRIBUTE[12][0] = UnitDef.GANG_UPDATE_ATTRIBUTE[13][0] = UnitDef.GANG_UPDATE_ATTRIBUTE[14][0] = DataManager.GetStringLangById(98335087);
		UnitDef.GANG_UPDATE_ATTRIBUTE[15][0] = DataManager.GetStringLangById(98335088);
		UnitDef.GANG_UPDATE_ATTRIBUTE[15][1] = DataManager.GetStringLangById(98335089);
		UnitDef.GANG_UPDATE_ATTRIBUTE[15][2] = DataManager.GetStringLangById(98335090);

		// Fills every building name with consecutive ids.
		for(uint i = 0; i < UnitDef.GANG_BUILD_NAME.Length; i++)
		{
			UnitDef.GANG_BUILD_NAME[i] = DataManager.GetStringLangById(98335204 + i);
		}
	}

	/// <summary>
	/// Must run before the first UpdateLoad. It sets the target count and takes fresh enumerators.
	/// nCurCount is not touched here; it starts at 0 from its field initializer.
	/// </summary>
	public void BeginLoad()
	{
		// While m_CSVFunc still holds its 144 entries, this gives 144 + 9 = 153, and 166 once
		// m_Lang's 13 entries are added for a language other than ZH.
		nCount = m_CSVFunc.Count + m_LangMul.Count;
		if(DataManager.eLang != Language.ZH)
		{
			nCount += m_Lang.Count;
		}
		// Dictionary enumerators are structs. Keeping them in mutable fields lets each MoveNext in
		// UpdateLoad advance the stored position; a copy held in a local would not advance the
		// field.
		csvBeginFuncIt = m_CSVFunc.GetEnumerator();
		langMulBeginFuncIt = m_LangMul.GetEnumerator();
		langBeginFuncIt = m_Lang.GetEnumerator();
	}
	
	/// <summary>
	/// Loads at most one table per call and returns the fraction done. Base tables come first, then
	/// m_LangMul, then m_Lang only while the count is not yet reached.
	/// </summary>
	public float UpdateLoad()
	{
		// Once a map is used up its MoveNext keeps returning false, so later calls fall through to
		// the next map.
		if (csvBeginFuncIt.MoveNext())
		{
			// The count is bumped before the load, so the returned fraction includes the table
			// just loaded.
			nCurCount++;
			// Base tables are requested by their bare name, without a language suffix.
			m_Loader.Load(csvBeginFuncIt.Current.Key, csvBeginFuncIt.Current.Value);			
			// Multiplying by 1.0f makes this a float division; integer division would return 0
			// until the very end. In ZH, the 10th call returns 10/153, about 0.065.
			return nCurCount *1.0f / nCount;
		}
		else if(langMulBeginFuncIt.MoveNext())
		{			
			// The count again includes the table being loaded by this call.
			nCurCount++;
			// The file name is the table name followed by DataManager.Instance.lang.
			m_Loader.Load(langMulBeginFuncIt.Current.Key+DataManager.Instance.lang, langMulBeginFuncIt.Current.Value);			
			// After the 153rd load the fraction is exactly 1.0.
			return nCurCount * 1.0f / nCount;
		}
		else if(nCurCount >= nCount)
		{
			// In ZH the count stops at 153, which excludes m_Lang. Once the first two maps are
			// done this branch returns 1.0 and m_Lang is never loaded; later calls also land here.
			return 1.0f;
		}
		else 
		{
			// This is reached only for a language other than ZH, while m_Lang still has tables;
			// the 166th load returns 166/166, which is 1.0.
			if(langBeginFuncIt.MoveNext())
			{
				nCurCount++;
				m_Loader.Load(langBeginFuncIt.Current.Key+DataManager.Instance.lang, langBeginFuncIt.Current.Value);			
				return nCurCount * 1.0f / nCount;
			}
			// Returns 1.0 if m_Lang runs out before the count is reached, so a caller polling for
			// 1.0 still stops.
			return 1.0f;
		}
	}
	
	/// <summary>
	/// Call this after UpdateLoad has returned 1.0 to finish loading.
	/// </summary>
	public void EndLoad()
	{
		// Emptying the base map means a later BeginLoad counts only the language maps. It also
		// changes the dictionary under csvBeginFuncIt, whose next MoveNext would throw
		// InvalidOperationException, so UpdateLoad must not run again without a new BeginLoad.
		m_CSVFunc.Clear();
		
		langBeginFuncIt.Dispose();
		csvBeginFuncIt.Dispose();
		// Runs last, after every table has gone through the loader, because it fills labels by
		// looking up language strings by id.
		InitString();
	}

	/// <summary>
	/// Maps a table name to the factory passed to CsvLoader.Load; it is emptied by EndLoad.
	/// </summary>
	public Dictionary<string, CsvLoader.CsvCreateFunc> m_CSVFunc;
	/// <summary>
	/// Language tables loaded only when DataManager.eLang is not ZH.
	/// </summary>
	public Dictionary<string, CsvLoader.CsvCreateFunc> m_Lang;
	/// <summary>
	/// Language tables loaded under a suffixed name for every language.
	/// </summary>
	public Dictionary<string, CsvLoader.CsvCreateFunc> m_LangMul;
	/// <summary>
	/// Load position in m_CSVFunc, kept between UpdateLoad calls.
	/// </summary>
	Dictionary<string, CsvLoader.CsvCreateFunc>.Enumerator csvBeginFuncIt;
	Dictionary<string, CsvLoader.CsvCreateFunc>.Enumerator langMulBeginFuncIt;
	Dictionary<string, CsvLoader.CsvCreateFunc>.Enumerator langBeginFuncIt;
	/// <summary>
	/// Total tables for this load, set by BeginLoad; UpdateLoad divides by it.
	/// </summary>
	public int nCount = 0;
	/// <summary>
	/// Tables handed to the loader so far; UpdateLoad compares it with nCount to decide when m_Lang
	/// is needed.
	/// </summary>
	public int nCurCount = 0;
	/// <summary>
	/// One loader instance serves every Load call.
	/// </summary>
	CsvLoader m_Loader = new CsvLoader();	
}
