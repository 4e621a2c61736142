/*
 * GuardSpellData carries a spell id, its arrowEquip slot index and a lock flag that defaults to
 * locked. GuardSpellSlot draws it: the icon and texts come from Spell_Learn, an add marker appears
 * for unlocked empty slots, and a lock marker shows the lock state. When a button is present, its
 * label is decided against GuardListForm.mInstance.spellGrid1's selected slot. The optional fields
 * addObj, lblName and btn are null-checked, so the same class serves layouts without them.
 */
using UnityEngine;
using ZalleVik;

public class GuardSpellData : UIItemData
{
    public uint spellId;
    public uint spellSlot;
    public bool isLock = true;
}
public class GuardSpellSlot : UIItemSlot 
{
    public UISprite spellIcon;
    public GameObject lockObj;
    public GameObject addObj;
    public UILabel lblName;
    public UILabel lblAttr;
    public UILabel lblLv;
    public UILabel lblstate;
    public UIButton btn;
    GuardSpellData data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<GuardSpellData>();
        if (data != null)
        {
            if (addObj != null)
                addObj.SetActive(false);
            Spell_Learn spellConfig;
            // An unknown spell id, including 0, hides the icon.
            if (Spell_Learn.mTemplateList.TryGetValue(data.spellId, out spellConfig))
            {
                spellIcon.gameObject.SetActive(true);
                DataManager.GetIconPath(spellConfig.iconId, spellIcon, true);
                if (lblName != null)
                {
                    lblName.text = spellConfig.spellName;
                    lblAttr.text = spellConfig.spellDes;
                    // The level shows as the spell's current level together with the maximum level
                    // for that spell.
                    uint maxLv = Spell_Learn.GetSpellMaxLv(data.spellId);
                    lblLv.text = string.Format(DataManager.GetStringLangById(510001419), spellConfig.spellLevel, maxLv);
                }
            }
            else
            {
                spellIcon.gameObject.SetActive(false);
                if (addObj != null && !data.isLock)//解锁了但是没装符文
                {
                    addObj.SetActive(true);
                }
            }
            lockObj.SetActive(data.isLock);
            if (btn != null)
            {
                // Locked entries hide the button, clear the state text, and return early.
                if (data.isLock)
                {
                    btn.gameObject.SetActive(false);
                    lblstate.text = string.Empty;
                    return;
                }
                // hasGuard is true when this spell sits in any arrowEquip slot of any guard.
                bool hasGuard = false;
                for (int i = 0; i < Hero.MyHero.m_gang.m_gangBuild.arrowEquip.Length; i++)
                {
                    if (Hero.MyHero.m_gang.m_gangBuild.arrowEquip[i] == data.spellId)
                    {
                        hasGuard = true;
                    }
                }

                // Without a selected target slot in the spell window, the button keeps its
                // previous state.
                if (GuardListForm.mInstance.spellGrid1.SelectItem == null)
                    return;

                GuardSpellData gsData = GuardListForm.mInstance.spellGrid1.SelectItem.GetItemData<GuardSpellData>();
                if (gsData.isLock)
                {
                    btn.gameObject.SetActive(false);
                    lblstate.text = string.Empty;
                    return;
                }
                // One label is used when the target slot is empty or when this spell is equipped
                // nowhere. A second label is used when this spell is already equipped somewhere
                // and the target slot holds a spell.
                if (gsData.spellId == 0)
                {
                    lblstate.text = string.Empty;
                    btn.gameObject.SetActive(true);
                    btn.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(98335179);
                }
                else if (hasGuard)
                {
                    lblstate.text = string.Empty;
                    btn.gameObject.SetActive(true);
                    btn.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(98335180);
                }
                else
                {
                    lblstate.text = string.Empty;
                    btn.gameObject.SetActive(true);
                    btn.GetComponentInChildren<UILabel>().text = DataManager.GetStringLangById(98335179);
                }
            }
        }
    }

    void OnClickEquip()
    {
    }
    void OnClickSelectSpell()
    {
        // The button gets the same handling as clicking the slot itself.
        OnClickItem();
    }
}
