/*
 * Drives one button of the skill bar, chosen by slotId, whose values match SpellSlot.
 * ConfigureSpellCell fills SpellId, spellProto, the icon and the lock, count and visibility state
 * from the hero's equipped spells, items and level, and OnReset reruns it. Update then redraws the
 * cooldown cover, the countdown and the low-HP effect every frame from CoolDownMgr. Input runs in
 * two steps: OnClickPress shows the range and direction or starts a combo, and OnRelease either
 * cancels or casts through OnClickEnd or ReleaseCombo. FlySpellCell sets m_isFly, which turns
 * ConfigureSpellCell into a no-op until its coroutine clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class SpellCell : DirtyNode
{
	/// <summary>
	/// Form that owns this cell. ShowOrHideSpellDir uses it only when it is a
	/// SpellContainerDirForm, and Update reads its visibility before playing the ready effect.
	/// </summary>
	public Form					baseForm;


	public BoxCollider			mCollider;
	public enum SpellSlot
	{
		SPELL_BASE_ATTACK = 0,
		SPELL_EQUIPED1,
		SPELL_EQUIPED2,
		SPELL_EQUIPED3,
		SPELL_EQUIPED4,
		SPELL_MOUNT,
		SPELL_PET_HUNT1,
		SPELL_PET_HUNT2,
		SPELL_PET_HUNT3,
		SPELL_PET,
		SPELL_MEDICINE,
	}

	public	UISprite		Icon;
	public	UISprite		Cover;
	public	UILabel			timeColdDown;
	public	GameObject		m_vfx;
	public	UISprite		Background;
	public	GameObject		lockedObj;
	public	UILabel			lockedLimit;
	public  UILabel         lblNum;
	public	UISprite		iconQuality;
	/// <summary>
	/// Used both as an index into Hero.MyHero.m_EquipSpells and as a SpellSlot value. For example,
	/// 10 is SPELL_MEDICINE and 6 to 8 are the three SPELL_PET_HUNT slots.
	/// </summary>
	public	int				slotId;

	/// <summary>
	/// When false, OnReset skips ConfigureSpellCell and leaves the cell as it is.
	/// </summary>
	public bool		isReflush = true;

	public GameObject gbSpellDir;
	/// <summary>
	/// Item template id set only for slots 6 to 8. Update reads it for the count label and
	/// OnClickPress passes it to the item guide.
	/// </summary>
	private uint itemId;

	[HideInInspector]
	public uint				SpellId = 0;
	/// <summary>
	/// Template of the equipped spell. While it is null, OnClickPress does nothing.
	/// </summary>
	SpellPrototype			spellProto = null;

	[HideInInspector]
	public bool				 m_isFly = false;
    /// <summary>
    /// Time of the last mount or dismount request that was actually sent. Early returns in
    /// OnPressMount leave it unchanged.
    /// </summary>
    float                    m_lastPressTime = 0;

    public GameObject addMedicineObj;
    public bool isMe;
	public GameObject bloodsfx;



	void Awake()
	{
		DisableSfx();
	}

	void DisableSfx()
	{
		if(m_vfx != null)
		{
			m_vfx.SetActive(false);
		}
	}

	public void ConfigureSpellCell()
	{
		if (m_isFly)
		{
			return;
		}

		// Cleared first so that a slot past the end of m_EquipSpells ends up with SpellId 0 and no
		// prototype.
		SpellId = 0;
		spellProto = null;
		if (Hero.MyHero.m_EquipSpells.Count > slotId)
		{
			SpellId = (uint)Hero.MyHero.m_EquipSpells[slotId];
			SpellPrototype.mTemplateList.TryGetValue(SpellId, out spellProto);
		}

        // 恢复药物栏
        if (slotId == 10)
        {
            // For the medicine slot, SpellId switches to the spell of the quick-slot potion, but
            // only when that item is still in storage. spellProto stays the one from the equip
            // list.
            uint itemid = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((uint)valueMaskDef.CDOBJ_FAST_MEDICINE);
            Item item = Hero.MyHero.GetItemStorage().GetItemById(itemid);
            if (itemid != 0 && item != null)
            {
                SpellId = item.m_pProto.spellId;
            }
        }
        

		// The pet slot hides its whole GameObject when no spell is equipped there.
		if (slotId == (int)SpellSlot.SPELL_PET)
		{
			Icon.spriteName = string.Empty;
            if (spellProto != null)
            {
                gameObject.SetActive(true);
                DataManager.GetIconPath(spellProto.iconId, Icon);
                if(m_vfx != null)
                {
                    m_vfx.SetActive(false);
                }
			}
            else
            {
                gameObject.SetActive(false);
            }
		}

		if (slotId == (int)SpellSlot.SPELL_BASE_ATTACK)
		{
			// Set before the switch so that classes not listed below keep "jin1".
			Background.spriteName = "jin1";

			switch (Hero.MyHero.Class)
			{
			case PlayerClass.CLASS_ZHANSHI:
			case PlayerClass.CLASS_AZHANSHI:
			case PlayerClass.CLASS_MZHANSHI:
			case PlayerClass.CLASS_DZHANSHI:
				{
					Background.spriteName = "jin1";
				}
				break;
			case PlayerClass.CLASS_LIEREN:
			case PlayerClass.CLASS_ALIEREN:
			case PlayerClass.CLASS_MLIEREN:
			case PlayerClass.CLASS_DLIEREN:
				{
                    Background.spriteName = "skill_lrpg_icon";
				}
				break;
			case PlayerClass.CLASS_FASHI:
			case PlayerClass.CLASS_AFASHI:
			case PlayerClass.CLASS_MFASHI:
			case PlayerClass.CLASS_DFASHI:
				{
					Background.spriteName = "skill_fapg_icon";
				}
				break;
			}
		}

		if (slotId >= 1 && slotId <= 4)
		{
			Icon.spriteName = string.Empty;
			lockedObj.SetActive(false);

			Struct_ModuleConfig structtemp;
			// Each equip slot has its own unlock entry: slot 1 reads key 137 and slot 4 reads key
			// 140. With no entry the icon simply stays blank.
			if (Struct_ModuleConfig.mTemplateList.TryGetValue(137 + slotId - 1, out structtemp))
			{
				if (Hero.MyHero.Level < structtemp.minLv)
				{
					lockedObj.SetActive(true);
					lockedLimit.text = string.Format("Lv.{0}", structtemp.minLv);
					// Returns early so a locked slot shows the level needed instead of the icon.
					return;
				}
				else
				{
					if (spellProto != null)
					{
						DataManager.GetIconPath(spellProto.iconId, Icon);
                        if (m_vfx != null)
                        {
                            m_vfx.SetActive(false);
                        }
					}
				}
			}
		}

		if (slotId == (int)SpellSlot.SPELL_MOUNT)
		{
			// CheckCanShowMount reads mapInfo without a null check, so this guard must run before
			// it.
			if(Hero.MyHero.mapInfo == null)
				return;
			
			gameObject.SetActive(CheckCanShowMount());
		}

		int tempitem = 24;
		uint itemtid = 0;
		// Slots 6 to 8 all show the same item. SpellId becomes template 24, item 10600009 supplies
		// the icon and quality frame, and the label shows how many of it the bag holds.
		if (slotId >= 6 && slotId <= 8)
		{
			SpellPrototype proto;
			if (!SpellPrototype.mTemplateList.TryGetValue((uint)tempitem, out proto))
			{
				Debuger.Log("not found key " + tempitem);
				return;
			}

			SpellId = (uint)tempitem;//护送宠
			if(tempitem == 24)
				itemtid = 10600009;
			else if(tempitem == 25)
				itemtid = 10600011;
			else
				itemtid = 10600010;
			DataManager.GetItemIconPath(itemtid, Icon);
			DataManager.GetItemQualitySprite(itemtid,iconQuality);

			Icon.alpha = 1;
			gameObject.GetComponent<BoxCollider>().enabled = true;

			itemId = itemtid;
			lblNum.text = Hero.MyHero.GetItemStorage().GetItemCount(itemtid).ToString();
		}
		// Delegates to RefreshMedicineState so the add-medicine prompt and the collider follow the
		// potion count.
		if(slotId == (int)SpellSlot.SPELL_MEDICINE)
		{
			RefreshMedicineState();
		}
	}

	/// <summary>
	/// With no quick-slot potion, or a count of zero, the button can't be clicked and shows the
	/// add-medicine prompt. Otherwise it shows the item icon and count.
	/// </summary>
	public void RefreshMedicineState()
	{
		uint itmid = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((uint)valueMaskDef.CDOBJ_FAST_MEDICINE);
		if (itmid == 0 || Hero.MyHero.GetItemStorage().GetItemCount(itmid) == 0)
        {
			mCollider.enabled = false;	
            addMedicineObj.SetActive(true);
            Icon.spriteName = string.Empty;
            lblNum.text = string.Empty;
        }
        else
        {
            mCollider.enabled = true;
            addMedicineObj.SetActive(false);

            DataManager.GetItemIconPath(itmid, Icon);
            lblNum.text = Hero.MyHero.GetItemStorage().GetItemCount(itmid).ToString();
        }
	}

    public void OnClickAddMedicine()
    {
        // The pushed form is cast to SystemInventoryForm, so the form type must produce that
        // class.
        var inventory = (SystemInventoryForm)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_INVENTORY);
        inventory.OnClickMedicine();
    }

	/// <summary>
	/// Each check returns early, most with a hint box, in this order: hero and storage present,
	/// hero alive, map type not 9, 8 or 3, potion configured and held, HP below MaxHP, level high
	/// enough.
	/// </summary>
	public void OnCastSkillAddHp()
	{
		if(Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
			return;
		
		if (Hero.MyHero.Controller.IsDead())
		{
			return;
		}
		
		if(Hero.MyHero.mapInfo.maptype == 9 ||
			Hero.MyHero.mapInfo.maptype == 8 ||
			Hero.MyHero.mapInfo.maptype == 3)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40042));
			return;
		}
		
        uint itemid = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((uint)valueMaskDef.CDOBJ_FAST_MEDICINE);
		Item item = Hero.MyHero.GetItemStorage().GetItemById(itemid);
		if(itemid == 0 || item == null)
			return;
		
		if(Hero.MyHero.HP >= Hero.MyHero.MaxHP)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000407));
			return;
		}
		
		if(Hero.MyHero.GetLevel() < item.m_pProto.levelLimit)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98319111));
			return;
		}
		
		CoolDown cool;
		// The cast is sent only when GetCoolDownSpell returns false for the potion's spell.
		if (!CoolDownMgr.Instance.GetCoolDownSpell(item.m_pProto.spellId, out cool))
		{
			// Retargets SpellId to the potion's spell, so Update then draws that spell's cooldown
			// on this cell.
			SpellId = item.m_pProto.spellId;

			AudioController.Play("ui_41");
			Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellCast(SpellId, 0, 0, 0, 0);

		}
	}

    /// <summary>
    /// Every frame this draws the cooldown cover and countdown, refreshes the item count while
    /// cooling, and plays the ready effect near the end. With no cooldown it shows or hides the
    /// low-HP hint. It also recomputes whether the mount slot is visible.
    /// </summary>
    protected override void Update()
    {
        base.Update();
		CoolDown cd = null;
		if(CoolDownMgr.Instance != null)
        {
			// If SpellId isn't cooling, the hero's own cell (isMe) falls back to the quick-slot
			// potion's cooldown. That needs the potion to be a known medicine template, its spell
			// to be in m_mapSpell and at least one to be held.
			if (!CoolDownMgr.Instance.GetCoolDownSpell(SpellId, out cd)) {
				uint itmid = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value ((uint)valueMaskDef.CDOBJ_FAST_MEDICINE);
				if (CoolDownMgr.Instance.m_mapSpell.Count > 0 && isMe && ItemPrototype.mTemplateMedicineDic.ContainsKey(itmid)
				    && CoolDownMgr.Instance.m_mapSpell.ContainsKey(ItemPrototype.mTemplateMedicineDic [itmid].spellId)
				    && Hero.MyHero.GetItemStorage ().GetItemCount (itmid) > 0) {
					cd = CoolDownMgr.Instance.m_mapSpell [ItemPrototype.mTemplateMedicineDic [itmid].spellId];
				}
			}


			Hero.MyHero.spellDebugStrInfo = 1;
			if (cd != null)
			{
				Icon.alpha = 0.3137255f;
				// The float cast comes first so the division isn't an integer one. With
				// m_nDeltaTime 1500 and m_nTime 3000 the cover is 0.5 full.
				Cover.fillAmount = (float)cd.m_nDeltaTime / cd.m_nTime;
                if(lblNum != null)
                {
                    uint itmid = (slotId >= 6 && slotId <= 8) ? itemId : (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((uint)valueMaskDef.CDOBJ_FAST_MEDICINE);
                    if (itmid != 0)
                    {
                        lblNum.text = Hero.MyHero.GetItemStorage().GetItemCount(itmid).ToString();
                    }
                }
				// Plays the ready sound and effect as the cover fills. The activeSelf check stops
				// a retrigger during the one second before DisableSfx runs.
				if(Cover.fillAmount > 0.999f)
                {
                    if(m_vfx != null && !m_vfx.activeSelf)
                    {
                        if(baseForm.IsFormShow())
                        {
                            AudioController.Play("ui_06");
                            m_vfx.SetActive(true);
                            Invoke("DisableSfx", 1.0f);
                        }
                    }
                }
                if(timeColdDown != null)
                {
                    // Treats the remaining time as thousandths and rounds up. For 3000 − 1500 it
                    // shows 1.5 → "2".
                    timeColdDown.text = Mathf.CeilToInt((cd.m_nTime - cd.m_nDeltaTime)/ 1000f).ToString();
                }
				if(bloodsfx != null && bloodsfx.activeSelf)
					bloodsfx.SetActive(false);
			}
			else
			{
				Cover.fillAmount = 0.0f;
				Icon.alpha = 1;
				if(bloodsfx != null)
				{
					bool bhas = false;
					uint itmid = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value ((uint)valueMaskDef.CDOBJ_FAST_MEDICINE);
					if (itmid != 0) {
						 bhas = (Hero.MyHero.GetItemStorage ().GetItemById (itmid) != null);
					}

					if(!bhas)
					{
						if(bloodsfx.activeSelf)
						   bloodsfx.SetActive(false);
					}
					else if(((float)Hero.MyHero.HP/((float)Hero.MyHero.MaxHP)) > 0.3)
					{
						if(bloodsfx.activeSelf)
							bloodsfx.SetActive(false);
					}
					else
					{
						if(!bloodsfx.activeSelf)
							bloodsfx.SetActive(true);
					}
				}
				
				if (timeColdDown != null)
				{
					timeColdDown.text = string.Empty;
				}
			}
		}
		else if (bloodsfx != null && bloodsfx.activeSelf)
			bloodsfx.SetActive(false);
		if (slotId == (int)SpellSlot.SPELL_MOUNT)
		{
			gameObject.SetActive(CheckCanShowMount());
		}
    }


	/// <summary>
	/// Reads the mount template from hero value 30. The mount button shows only when that template
	/// has ismount set and the map type is not 2, 3, 8, 9, 10 or 11.
	/// </summary>
	public bool CheckCanShowMount()
	{
		ItemPet mount;
		if (ItemPet.mTemplateList.TryGetValue((uint)Hero.MyHero.GetI32Value(30u), out mount))
		{
			if (mount != null
               && mount.ismount != 0
               && Hero.MyHero.mapInfo.maptype != 3
               && Hero.MyHero.mapInfo.maptype != 8
               && Hero.MyHero.mapInfo.maptype != 9
               && Hero.MyHero.mapInfo.maptype != 10
               && Hero.MyHero.mapInfo.maptype != 11
               && Hero.MyHero.mapInfo.maptype != 2
			)
			{
				return true;
			}else
				return false;
		}
		else
			return false;
	}

    /// <summary>
    /// base.OnReset runs first, then the cell is rebuilt and its cooldown cover cleared.
    /// </summary>
    override protected void OnReset()
    {
        base.OnReset();
        if (!isReflush)
            return;
        ConfigureSpellCell();
        Cover.fillAmount = 0.0f;

        // Hides the parent of slots 6 to 8 whenever the hero has a controller, so those three
        // cells are hidden as a group.
        if ((slotId >= 6 && slotId <= 8) && Hero.MyHero.Controller)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

	public void PlayAppareVFX()
	{
	}

	void EnableBtn(bool b)
	{
		Icon.gameObject.SetActive(b);
		Cover.gameObject.SetActive(b);
		Background.gameObject.SetActive(b);
		BoxCollider bc = gameObject.GetComponent<BoxCollider>();
		if (bc != null)
		{
			bc.enabled = b;
		}
	}

	/// <summary>
	/// Hides the cancel button, or shows it, unless spellid is non-zero and still cooling. Hide
	/// calls pass 0, so they always go through.
	/// </summary>
	void ShowCancelSpell(bool isShow, UInt32 spellid = 0)
	{
		if (spellid != 0)
		{
			CoolDown cool;
			CoolDownMgr.Instance.GetCoolDownSpell(spellid, out cool);
			
			if (cool != null)
			{
				return;
			}
		}
		
		if(SpellForm.Instance != null && SpellForm.Instance.go_cancelSpell != null)
			SpellForm.Instance.go_cancelSpell.SetActive(isShow);
	}

	/// <summary>
	/// If the hero's IsCancelSpell flag was set during the press, release only clears the hint and
	/// direction and casts nothing. Otherwise base attack ends the combo and other slots cast
	/// through OnClickEnd.
	/// </summary>
	void OnRelease()
	{
		ShowCancelSpell(false);
		if (Hero.MyHero.IsCancelSpell)
		{
			Hero.MyHero.IsCancelSpell = false;
			Hero.MyHero.Controller.m_SpellHint.m_bNowInHint = false;

			Hero.MyHero.Controller.HideSpellRangeEffect();
			ShowOrHideSpellDir(null, false,0);
			return;
		}

        if(Hero.MyHero.Controller != null)
		    Hero.MyHero.Controller.m_PlayerAIController.ProcessManualSpellEnd();
        if (slotId != (int)SpellSlot.SPELL_BASE_ATTACK)
        {
            OnClickEnd(SpellId);
        }
        else
        {
            Hero.MyHero.Controller.ReleaseCombo(SpellId);
        }
    }

	/// <summary>
	/// Only the press side of a cast. Equip and pet slots show the range and direction and wait for
	/// OnRelease. Slots 6 to 8 and the other slots start manual spell mode, and the other slots
	/// also start a combo.
	/// </summary>
	void OnClickPress()
	{
		if (Hero.MyHero.Controller == null)
		{
			return;
		}

		if (spellProto == null)
		{
			return;
		}

        // 锁的技能
        if ((slotId >= (int) SpellSlot.SPELL_EQUIPED1
             && slotId <= (int) SpellSlot.SPELL_EQUIPED4) || slotId == (int) SpellSlot.SPELL_PET)
        {
			Struct_ModuleConfig tmpstruct;
			// Same unlock keys as ConfigureSpellCell. The pet slot (9) reads key 145.
			if (Struct_ModuleConfig.mTemplateList.TryGetValue(137 + slotId - 1, out tmpstruct))
			{
				if (Hero.MyHero.Level < tmpstruct.minLv)
				{
					return;
				}
			}
            ShowCancelSpell(true, SpellId);
        }

		if (slotId == (int)SpellSlot.SPELL_PET)
		{
			if (spellProto.ItemCostCount != 0)
			{
				UInt32 itm_count = Hero.MyHero.GetItemStorage().GetItemCount(spellProto.ItemCostId);
				if (itm_count < spellProto.ItemCostCount)
				{
					HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97000021u));
					return;
				}
			}
		}

		if(slotId >= 6 && slotId <= 8)
		{
			
			if(Hero.MyHero.GetItemStorage().GetFreeBagNum() < 1)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354));
				return;
			}
			// Tests the label text set by ConfigureSpellCell or Update, so a count of zero opens
			// the item guide instead of casting.
			if(lblNum.text == "0")
			{
				ItemGuideView view = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
				view.Show(itemId);
				return;
			}
			
			if(Hero.MyHero.Controller != null)
			{
				Hero.MyHero.Controller.m_PlayerAIController.ProcessManualSpellBegin();

				Hero.MyHero.Controller.StopCoroutine("WaitSpellFinishedGotoMouseDown");
			}
		}
		else if ((slotId >= (int)SpellSlot.SPELL_EQUIPED1 && slotId <= (int)SpellSlot.SPELL_EQUIPED4) || slotId == (int)SpellSlot.SPELL_PET)
		{
			SpellRangeEffect(SpellId);
			ShowOrHideSpellDir(null, true, SpellId);
		}
		else
		{
            if (Hero.MyHero.Controller.IsDead())
            {
                return;
            }

			if(Hero.MyHero.Controller != null)
			{
				Hero.MyHero.Controller.m_PlayerAIController.ProcessManualSpellBegin();

				Hero.MyHero.Controller.StopCoroutine("WaitSpellFinishedGotoMouseDown");
			}

            //上坐骑不能释放技能
            Hero.MyHero.Controller.DisMountInClient();

			Hero.MyHero.Controller.PressCombo(SpellId);
		}
		
	}

    void OnPressMount()
    {
        if (Hero.MyHero.Controller.IsDead())
        {
            return;
        }

        // Allows at most one mount toggle request per second of game time.
        if (Time.time - m_lastPressTime < 1.0f)
        {
            return;
        }
        
        if (Hero.MyHero.GetI32Value(24u) != 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98600003u));
            return;
        }

        if (Hero.MyHero.mapInfo.maptype == 3
            || Hero.MyHero.mapInfo.maptype == 9
            || Hero.MyHero.mapInfo.maptype == 10
            || Hero.MyHero.mapInfo.maptype == 2
            || Hero.MyHero.mapInfo.maptype == 11
            || Hero.MyHero.mapInfo.subType == 38
			)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100504u));
            return;
        }

        // Zero in hero value 23 sends a mount request after the combat, casting, value 24 and
        // cast-bar checks. Any other value sends a dismount request.
        if (Hero.MyHero.GetI32Value(23u) == 0)
        {
            if (Hero.MyHero.Controller && Hero.MyHero.Controller.IsInCombat())
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000039u));
                return;
            }
            if (Hero.MyHero.Controller.IsCastingSpell(true))
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335288u));
                return;
            }
            if (Hero.MyHero.GetI32Value(24u) != 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000408u));
                return;
            }
            var castForm = HintUILayer.Instance.GetCastbarForm();
            if(castForm.IsShow())
                return;
            GameSession.Instance.m_SpellHandler.SendCastMount();

        }
        else
        {
            GameSession.Instance.m_SpellHandler.SendDisMount();

        }
        m_lastPressTime = Time.time;
    }

	/// <summary>
	/// Reads the aim offset before HideSpellRangeEffect and ShowOrHideSpellDir clear the hint, and
	/// sets m_ManualSetComboDir while in hint mode. The flag is cleared only after
	/// CastSpellByPress, and a dead hero or missing item cost skips the cast.
	/// </summary>
	void OnClickEnd(UInt32 spellid)
	{
		
		if (Hero.MyHero.Controller.m_SpellHint.m_bNowInHint)
		{
			Hero.MyHero.Controller.m_ManualSetComboDir = true;
		}

		Vector3 dir = Hero.MyHero.Controller.GetSpellOffset();

		Hero.MyHero.Controller.HideSpellRangeEffect();

		ShowOrHideSpellDir(null, false, 0);

		if (Hero.MyHero.Controller.IsDead())
		{
			return;
		}

		SpellPrototype spell;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellid, out spell))
		{
			return;
		}
		if (spell.ItemCostId != 0)
		{
			UInt32 itm_count = Hero.MyHero.GetItemStorage().GetItemCount(spell.ItemCostId);
			if (itm_count < spell.ItemCostCount)
			{
				return;
			}
		}
		Hero.MyHero.Controller.m_PlayerAIController.ProcessManualSpellEnd();

       Hero.MyHero.Controller.DisMountInClient();

		Hero.MyHero.Controller.CastSpellByPress(spellid, dir);
		Hero.MyHero.Controller.m_ManualSetComboDir = false;

	}

	/// <summary>
	/// Base attack never gets a direction indicator. A request for a cooling spell is ignored, and
	/// nothing happens unless baseForm is a SpellContainerDirForm.
	/// </summary>
	void ShowOrHideSpellDir(GameObject srcGo, bool show, UInt32 spellid)
	{
		if (slotId == (int)SpellSlot.SPELL_BASE_ATTACK)
		{
			return;
		}

		if (spellid != 0)
		{
			CoolDown cool;
			CoolDownMgr.Instance.GetCoolDownSpell(spellid, out cool);
			
			if (cool != null)
			{
				return;
			}
		}
		
		
		SpellContainerDirForm form = baseForm as SpellContainerDirForm;
		if (form != null)
		{
			form.BeginShowDir(show, gameObject.transform.position);
		}
	}


	/// <summary>
	/// 显示技能中心攻击范围
	/// </summary>
	void SpellRangeEffect(UInt32 spellid)
	{
		CoolDown cool;
		CoolDownMgr.Instance.GetCoolDownSpell(spellid, out cool);

		if (cool != null)
		{
			return;
		}

		Hero.MyHero.Controller.ShowSpellRangeEffect(spellid);
	}

	
	void OnClickDownMount()
	{
		GameSession.Instance.m_SpellHandler.SendDownDBMount();
	}

	void OnClickUseWing()
	{
		if(Hero.MyHero.WingId == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000405));
			return;
        }
        bool isOpen = Hero.MyHero.Use == 0 ? false : true;
        if (!isOpen)
		{
			// Opening the wing needs value 31 to be at least a tenth of value 32. For example,
			// 5/100 = 0.05 is refused.
			float num = (float)Hero.MyHero.GetI32Value(31u)*1.0f;
			float total = (float)Hero.MyHero.GetI32Value(32u);

			float scale= num / total;

			if(scale < 0.1f)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000404));
				return;
			}
		}
        // Sends the toggled state: open when it was closed, closed when it was open.
        GameSession.Instance.m_ItemHandler.SendUseWing(!isOpen);
    }

    /// <summary>
    /// Plays the animation of a newly equipped spell flying into this slot. The cell jumps to a
    /// fixed local position with clicks disabled, and the coroutine moves it back to where it was.
    /// </summary>
    public void FlySpellCell(SpellPrototype spellProto, GameObject spellBk)
    {
        m_isFly = true;
        
        DataManager.GetIconPath(spellProto.iconId, Icon);
        Icon.alpha = 1.0f;
		Vector3 oldPos = gameObject.transform.localPosition;

       
        gameObject.SetActive(true);
        BoxCollider bc = gameObject.GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.enabled = false;
        }

        gameObject.transform.localPosition = new Vector3(-569, -140, 0);
	

        // Runs on AppGame.Instance, so the coroutine belongs to that object rather than to this
        // cell.
        AppGame.Instance.StartCoroutine(WaitForMovePos(spellBk, oldPos, spellProto));
        m_vfx.SetActive(true);

    }

    /// <summary>
    /// Writes the spell into m_EquipSpells (slotId must already be a valid index) and saves the
    /// equip list to the server before any waiting. It holds for 2 s, tweens back over 1 s, and
    /// waits 1.5 s so the tween ends before m_isFly clears.
    /// </summary>
    IEnumerator WaitForMovePos(GameObject spllBK,Vector3 oldPos, SpellPrototype spellProto)
    {
        Hero.MyHero.m_EquipSpells[slotId] = (Int32)spellProto.Id;
        this.spellProto = spellProto;
        Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellEquipSave();

        yield return new WaitForSeconds(2.0f);
        NGUITools.SetActive(spllBK, false);
        if(m_vfx != null){
            m_vfx.SetActive(false);
        }
        TweenPosition.Begin(gameObject, 1.0f, oldPos);
        yield return new WaitForSeconds(1.5f);
        m_isFly = false;
        // ConfigureSpellCell refuses to run while m_isFly is set, so the flag is cleared before
        // the cell is marked dirty.
        Dirty(true);

        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        if(boxCollider != null)
        {
            boxCollider.enabled = true;
        }
    }
}
