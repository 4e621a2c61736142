/*
 * Shows the hero's first talent-final spell with its level, descriptions and the cost of the next
 * level. Opening sends a spell learn query, and every SKILL_UPGRADE event reruns RefreshAll.
 * RefreshAll stores the blocking reason in canUpdate (-1 no spell, 1 item short, 2 money short, 3
 * cultivate level, 4 wing level, 5 max level, 0 allowed) and keeps needItemId. OnClickUpdate reads
 * those to show a message, open the buy or item guide form, or send activation of the next spell
 * id. Two slot classes render requirement rows and spell info rows.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class TalentFinalForm
	:	TableForm
{
	#region Var
	public UIItemGrid	spellNeedItemGrid;
	public UILabel		currSpellName;
	public UILabel		currSpellLevel;
	public UILabel		currSpellDesc;
	public UILabel		currSpellDesc1;
	public UIItemGrid	spellUpdataNeedItemGrid;
	public UIItemGrid	spellUpdateNeedAttrGrid;
	public UILabel		needTitle;
	public UILabel		btnLabel;
	public GameObject	needObj;
	public GameObject	fullObj;
	public UISprite		btnSpr;

	Spell_Learn			itemSpellCurr;
	Spell_Learn			itemSpellNext;

	uint				needItemId;
	/// <summary>
	/// Each requirement check writes only while the value is still 0, so the first shortfall found
	/// wins.
	/// </summary>
	int					canUpdate = -1;

	#endregion

	#region mono
	protected override void Awake()
	{
		base.Awake();
	}
	#endregion

	#region override
	protected override void OnOpen()
	{
		base.OnOpen();
		Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellLearnQuery();
	}
	protected override void OnClose()
	{
		base.OnClose();
	}
	protected override void OnReset()
	{
		base.OnReset();
	}
	#endregion

	#region system
	void RefreshAll()
	{
		needObj.SetActive(false);
		fullObj.SetActive(false);
		btnSpr.spriteName = "AnNiu(Da)";
		spellUpdataNeedItemGrid.gameObject.SetActive(false);
		spellUpdateNeedAttrGrid.gameObject.SetActive(false);

		if (Hero.MyHero.m_TalentFinalSpell.Count == 0)
		{
			canUpdate = -1;
			spellNeedItemGrid.DataProvider = null;
			currSpellName.text	= string.Empty;
			currSpellLevel.text	= string.Empty;
			currSpellDesc.text	= string.Empty;
			currSpellDesc1.text = string.Empty;
			return;
		}
		// Only the first entry of m_TalentFinalSpell is shown.
		AttrRandPair pair = 	Hero.MyHero.m_TalentFinalSpell[0] as AttrRandPair;
		if (Spell_Learn.mTemplateList.TryGetValue(pair.id, out itemSpellCurr))
		{
			currSpellName.text	= itemSpellCurr.spellName;

			// spellLevel 0 selects alternative text ids here and on the description, title and
			// button labels.
			if (itemSpellCurr.spellLevel == 0)
			{
				currSpellLevel.text	= DataManager.GetStringLangById(510001486);
			}
			else
			{
				// Walks the nextid chain to the last template to get the maximum level; current
				// level 3 with a chain ending at 10 shows 3 and 10. If a lookup fails and leaves
				// temp null, the level label keeps its old text.
				Spell_Learn temp = itemSpellCurr;
				while (temp.nextid != 0)
				{
					if (Spell_Learn.mTemplateList.TryGetValue(temp.nextid, out temp) == false)
					{
						break;
					}
				}
				if (temp != null)
				{
					currSpellLevel.text	= string.Format(DataManager.GetStringLangById(510001487), itemSpellCurr.spellLevel, temp.spellLevel);
				}
			}
			// When a description equals that language string it is shown as is; otherwise it is
			// wrapped in a format string.
			currSpellDesc.text	= itemSpellCurr.spellDes1 == DataManager.GetStringLangById(510001488) ? DataManager.GetStringLangById(510001488) :
				string.Format(DataManager.GetStringLangById(510001489), itemSpellCurr.spellDes1);
			currSpellDesc1.text = itemSpellCurr.spellDes2 == DataManager.GetStringLangById(510001490) ? DataManager.GetStringLangById(510001490) :
				((itemSpellCurr.spellLevel == 0 ? DataManager.GetStringLangById(510001491) : DataManager.GetStringLangById(510001492)) + itemSpellCurr.spellDes2);
			needTitle.text		= itemSpellCurr.spellLevel == 0 ? DataManager.GetStringLangById(510001493) : DataManager.GetStringLangById(510001494);
			btnLabel.text		= itemSpellCurr.spellLevel == 0 ? DataManager.GetStringLangById(510001495) : DataManager.GetStringLangById(510001496);
			canUpdate = 0;

			// A next template exists, so the requirements are shown. Otherwise the spell is at max
			// level and canUpdate becomes 5.
			if (Spell_Learn.mTemplateList.TryGetValue(itemSpellCurr.nextid, out itemSpellNext))
			{
				needObj.SetActive(true);
				fullObj.SetActive(false);
				btnSpr.spriteName = "AnNiu(Da)";
				// Level 0 requires money. Higher levels instead check cultivate and wing levels.
				if (itemSpellCurr.spellLevel == 0)
				{
					spellUpdataNeedItemGrid.gameObject.SetActive(true);
					List<UIItemData> moneyList = new List<UIItemData>();
					UIGameItemData data = new UIGameItemData();
					data.currencyType = (CurrencyType)itemSpellCurr.consumeMoneyType;
					data.number = itemSpellCurr.consumeMoney;
					data.bConsume = true;
					moneyList.Add(data);
					if(Hero.MyHero.GetMoney(itemSpellCurr.consumeMoneyType) < itemSpellCurr.consumeMoney && canUpdate == 0)
					{
						canUpdate	= 2;
					}
					spellUpdataNeedItemGrid.DataProvider = moneyList;
				}
				else
				{
					spellUpdateNeedAttrGrid.gameObject.SetActive(true);
					List<UIItemData> needAttrList = new List<UIItemData>();
					// Both rows carry the same spell; TalentFinalNeedAttrSlot picks the cultivate
					// or wing text by row index. Cultivate is checked first, so a shortfall in
					// both gives 3.
					for (int i = 0; i < 2; i++)
					{
						needAttrList.Add(itemSpellCurr);
						if (itemSpellCurr.requireCultivateLevel > Hero.MyHero.GetNowCultivateLevel(0))
						{
							if(canUpdate == 0)
							{
								canUpdate = 3;
							}
						}
						else if (itemSpellCurr.requireWingLevel > Hero.MyHero.GetNowWingLevel())
						{
							if (canUpdate == 0)
							{
								canUpdate = 4;
							}
						}
					}
					spellUpdateNeedAttrGrid.DataProvider = needAttrList;
				}
			
				List<UIItemData> needList = new List<UIItemData>();
				// There are up to four consumed items; an id of 0 is skipped. needItemId keeps the
				// last short item, even when canUpdate already holds another reason.
				for (int i = 0; i < 4; ++i)
				{
					if (itemSpellCurr.consumeItemId[i] != 0)
					{
						UIGameItemData data = Item.CreateGameItemData(itemSpellCurr.consumeItemId[i], itemSpellCurr.consumeItemCount[i]);
                        if (data != null)
                        {
                            data.lockState = itemSpellCurr.spellLevel == 0;
                            data.bConsume = true;
                            needList.Add(data);
                        }
                        
						if (Hero.MyHero.GetItemStorage().GetItemCount(itemSpellCurr.consumeItemId[i], false) < itemSpellCurr.consumeItemCount[i])
						{
							if(canUpdate == 0)
							{
								canUpdate = 1;
							}
							needItemId	= itemSpellCurr.consumeItemId[i];
						}
					}
				}
				spellNeedItemGrid.DataProvider = needList;
			}
			else
			{
				needObj.SetActive(false);
				fullObj.SetActive(true);
				btnSpr.spriteName = "AnNiu_2";
				spellNeedItemGrid.DataProvider = null;
				spellUpdataNeedItemGrid.DataProvider = null;
				spellUpdateNeedAttrGrid.DataProvider = null;
				canUpdate = 5;
			}
		}
	}
	#endregion

	#region event
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		if (gameObject.activeInHierarchy == false)
		{
			return;
		}
		if (args.Type == MPETypes.SKILL_UPGRADE)
		{
			RefreshAll();
		}
	}
	#endregion
	#region btn
	/// <summary>
	/// Reasons are tested in the order -1, 2, 3, 4, 1, 5. Only when canUpdate is 0 is the next
	/// spell id sent.
	/// </summary>
	void OnClickUpdate()
	{
		if (canUpdate == -1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001497), true);
			return;
		}
		if (canUpdate == 2)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001498), true);
			BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
			form.Show(itemSpellCurr.consumeMoneyType, 8, 1);
			return;
		}
		if (canUpdate == 3)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100068), true);
			return;
		}
		if (canUpdate == 4)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100068), true);
			return;
		}
		if (canUpdate == 1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100067), true);
			if (needItemId != 0)
			{
				ItemGuideView form = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
				form.Show(needItemId);
			}
			return;
		}
		if (canUpdate == 5)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001499), true);
			return;
		}
		Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellActive(itemSpellCurr.nextid);
	}
	#endregion
}

public class TalentFinalNeedAttrSlot
	:	UIItemSlot
{
	#region Var
	public UILabel	desc;
	private Spell_Learn		spell;
	#endregion

	#region system
	protected override void OnReset()
	{
		base.OnReset();
		spell = GetItemData<Spell_Learn>();
		if (spell != null)
		{
			// Row 0 compares requireCultivateLevel with the hero's I32 value 27. Row 1 compares
			// requireWingLevel with the level of the hero's current wing template. The text is red
			// when short and green otherwise.
			if (nIndex == 0)
			{
				uint level	= (uint)Hero.MyHero.selfValueMaskObject.GetI32Value(27);
				string strTemp	= (spell.requireCultivateLevel > level ? "[ff0000]" : "[00ff00]");

				desc.text = string.Format(DataManager.GetStringLangById(510001500), strTemp, spell.requireCultivateLevel);
			}
			else
			{
				string strTemp	= (spell.requireWingLevel > WingPrototype.mTemplateList[Hero.MyHero.WingId].level ? "[ff0000]" : "[00ff00]");
				desc.text = string.Format(DataManager.GetStringLangById(510001501), strTemp, spell.requireWingLevel);
			}
		}
	}
	#endregion
}

public class TalentFinalSkillInfoSlot
	:	UIItemSlot
{	
	#region Var
	public UISprite icon;
	public UILabel	name;
	public UILabel	level;
	public UILabel	desc;
	private Spell_Learn		spell;
	#endregion

	#region system
	protected override void OnReset()
	{
		base.OnReset();
		spell	= GetItemData<Spell_Learn>();
		if (spell != null)
		{
			DataManager.GetIconPath(spell.iconId, icon, true);
			name.text	= spell.spellName;
			level.text	= spell.spellLevel.ToString();
			desc.text	= spell.spellDes1;
		}
	}
	#endregion
}
