/*
 * Hosts a tabbed character panel whose buttons swap the visible sub-table with SetNextTable and
 * update the title label. While the panel is open it listens to hero attribute changes, and
 * together with game events this marks the panel dirty so it refreshes. OnReset refreshes the
 * currency counts and the red-dot markers for achievements and spells. A static instance and a
 * static help flag let other code reach the open panel and see which help page was last chosen.
 */
using ZalleVik;
using System;
using UnityEngine;

public class CharacterBagForm : TableForm
{
	public UILabel lblName;

	public UISprite iconTitle;

	public GameObject iconRedSpell;

	public GameObject iconRedAchevement;

	public static HelpShow.HELP_FORM_TYPE HelpFormFlag
	{
		get
		{
			return CharacterBagForm.helpFormFlag;
		}
	}

	public static CharacterBagForm Instance
	{
		get
		{
			return CharacterBagForm.mInstance;
		}
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_CHARACTER_BAG;
	}

	protected override void Awake()
	{
		base.Awake();
		// The instance is published when the panel wakes and cleared in OnDestroy, so Instance is
		// null whenever no panel exists.
		CharacterBagForm.mInstance = this;
	}

	public void OnDestroy()
	{
		CharacterBagForm.mInstance = null;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// This subscription is paired with the removal in OnClose, so attribute changes are only
		// handled while the form is open.
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged += this.myOnSelfAtrDataChanged;
	}

	protected override void OnClose()
	{
		base.OnClose();
		// The help flag goes back to HELP_STRENGTH on every close, so HELP_FUNCTION lasts only
		// until the panel is closed.
		CharacterBagForm.helpFormFlag = HelpShow.HELP_FORM_TYPE.HELP_STRENGTH;
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= this.myOnSelfAtrDataChanged;
	}

	protected override void OnReset()
	{
		this.RefreshCurrencyNum();
		this.iconRedAchevement.SetActive(AchievementNewForm.IsHasNewAchievement());
		this.iconRedSpell.SetActive(SpellContainerForm.HaveActiveRedTip());
	}

	/// <summary>
	/// Title, item-storage, skill-upgrade and achievement events all call Dirty(true); any other
	/// event type changes nothing.
	/// </summary>
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		MPETypes type = args.Type;
		if (type != MPETypes.PLAYER_TITLE_SET && type != MPETypes.PLAYER_TITLE_ADD)
		{
			if (type == MPETypes.ITEMSTORAGE_LOAD || type == MPETypes.ITEM_REMOVE || type == MPETypes.ITEMSTORAGE_SWAP || type == MPETypes.ITEM_SELL || type == MPETypes.ITEM_ADD)
			{
				this.Dirty(true);
			}
			else if (type == MPETypes.ITEMSTORAGE_UPGRADE)
			{
				this.Dirty(true);
			}
		}
		else
		{
			this.Dirty(true);
		}
		if (type == MPETypes.SKILL_UPGRADE)
		{
			this.Dirty(true);
		}
		else if (type == MPETypes.ACHIEVEMENT_GET_BACK || type == MPETypes.ACHIEVEMTNT_REFRESH)
		{
			this.Dirty(true);
		}
	}

	private void myOnSelfAtrDataChanged(uint attrId)
	{
		// Changes that arrive while the panel is hidden in the hierarchy are ignored.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (attrId == 16u || attrId == 17u || attrId == 18u)
		{
			this.Dirty(true);
		}
		if (attrId == 15u || attrId == 14u)
		{
			this.Dirty(false);
		}
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_CHARACTER_BAG);
	}

	public void OnClickCharacter()
	{
		this.SetNextTable("CharacterForm", true);
		this.lblName.text = DataManager.GetStringLangById(98335151u);
	}

	public void OnClickInventory()
	{
		this.SetNextTable("InventoryView", true);
	}

	public void OnClickCharPoint()
	{
		// If the entry check fails, the method returns before the table switch, so both the table
		// and the title stay as they were.
		if (!UnityHelper.CheckCanEnter(142, true))
		{
			return;
		}
		this.SetNextTable("CharPointView", true);
		this.lblName.text = DataManager.GetStringLangById(98335152u);
	}

	public void OnClickPKMode()
	{
		this.SetNextTable("CharacterPKForm", true);
	}

	public void OnClickHelpStrength()
	{
		MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_HELP_STRENGTH);
	}

	private void OnClickHelpFunction()
	{
		CharacterBagForm.helpFormFlag = HelpShow.HELP_FORM_TYPE.HELP_FUNCTION;
		this.SetNextTable("HelpFunctionForm", true);
	}

	private void OnClickSkill()
	{
		if (!UnityHelper.CheckCanEnter(41, true))
		{
			return;
		}
		this.SetNextTable("SpellContainerForm", true);
		this.lblName.text = DataManager.GetStringLangById(510000135u);
	}

	public static bool HaveActiveRedTip()
	{
		// Combines the same two checks that OnReset uses for its red dots.
		return AchievementNewForm.IsHasNewAchievement() || SpellContainerForm.HaveActiveRedTip();
	}

	public override bool IsShowCamera3DScene()
	{
		return false;
	}

	public void OnClickBelieve()
	{
		if (!UnityHelper.CheckCanEnter(78, true))
		{
			return;
		}
		SystemBloodLineView systemBloodLineView = this.SetNextTable("SystemBloodLineView", true) as SystemBloodLineView;
		// If the result is not a SystemBloodLineView, the method stops and leaves the title label
		// unchanged.
		if (systemBloodLineView == null)
		{
			return;
		}
		// Class values up to 8 open the change-class view. For example, 8 opens change-class,
		// while 9 opens cultivate.
		if ((int)Hero.MyHero.Class <= 8)
		{
			systemBloodLineView.OnClickChangeClass();
		}
		else
		{
			systemBloodLineView.OnClickCultivate();
		}
		this.lblName.text = DataManager.GetStringLangById(94351051u);
	}

	private void OnClickAchivement()
	{
		if (!UnityHelper.CheckCanEnter(115, true))
		{
			return;
		}
		this.SetNextTable("NewAchievementView", true);
		this.lblName.text = DataManager.GetStringLangById(98335153u);
	}

	public static CharacterBagForm mInstance;

	private static HelpShow.HELP_FORM_TYPE helpFormFlag = HelpShow.HELP_FORM_TYPE.HELP_STRENGTH;
}
