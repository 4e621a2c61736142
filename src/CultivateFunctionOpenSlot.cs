/*
 * Shows one cultivation-realm feature as a slot and opens that feature on click. On reset, the
 * AttrRandPair id picks a realm template, and curVal, a single bit flag, picks the icon, texts and
 * sort order. The flag is then tested against the realm's openFunction mask to draw the slot
 * locked or unlocked. OnClickOpen reads the same data and the locked object's active state, so a
 * slot drawn as locked ignores clicks.
 */
using ZalleVik;
using UnityEngine;

public class CultivateFunctionOpenSlot : UIItemSlot
{
    public GameObject locked;
    public UISprite icon;

    public UILabel name;

    public UILabel desc;

    /// <summary>
    /// Order key for this feature, set from the flag during reset; a curVal other than the five
    /// handled flags leaves it at its previous value.
    /// </summary>
    [HideInInspector]
    public int sortnum;

    private AttrRandPair data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<AttrRandPair>();

        if (data != null)
        {
            PlayerCultivateRealm realm;

            // Without a realm template for data.id the reset stops here, leaving icon, texts and
            // colors as they were.
            if (!PlayerCultivateRealm.mTemplateList.TryGetValue(data.id, out realm))
                return;

            switch (data.curVal)
            {
                case 1:         //技能
                    icon.spriteName = "belive_fuwen";
                    name.text = DataManager.GetStringLangById(510000698);
                    desc.text = DataManager.GetStringLangById(510000698);
                    sortnum = 3;
                    break;
                case 2:         //玄铠
                    icon.spriteName = "belive_huizhang";
                    name.text = DataManager.GetStringLangById(510000700);
                    desc.text = DataManager.GetStringLangById(510000700);
                    sortnum = 1;
                    break;
                case 4:         //满级
                    icon.spriteName = "belive_zhili";
                    name.text = DataManager.GetStringLangById(510000702);
                    desc.text = DataManager.GetStringLangById(510000702);
                    sortnum = 2;
                    break;
                case 8:         //考验
                    icon.spriteName = "belive_kaoyan";
                    name.text = DataManager.GetStringLangById(510000704);
                    desc.text = DataManager.GetStringLangById(510000704);
                    sortnum = 4;
                    break;
                case 16:         //讯翼
                    icon.spriteName = "belive_zhiyi";
                    name.text = DataManager.GetStringLangById(510000706);
                    desc.text = DataManager.GetStringLangById(510000706);	
                    sortnum = 5;
                    break;
            }

            // Bit test: with openFunction 5 (bits 1 and 4), flag 4 gives 4 and is open, while flag
            // 2 gives 0 and is locked.
            if (((uint)realm.openFunction & data.curVal)==0)
            {
                locked.SetActive(true);
                icon.color = Color.black;
                name.color = new Color(148.0F/255.0F, 148.0F/255.0F, 148.0F/255.0F);

                // Takes the first template met during enumeration that opens this flag and shows
                // its begincultivateid in the red hint; if none does, desc keeps the text set
                // above.
                foreach (var item in PlayerCultivateRealm.mTemplateList)
                {
                    if (((uint)item.Value.openFunction & data.curVal) != 0)
                    {
                        desc.text = string.Format(DataManager.GetStringLangById(510000708),item.Value.begincultivateid);
                        desc.color= new Color (235.0F/255.0F, 37.0F/255.0F, 37.0F/255.0F);
                        break;
                    }
                }
           
            }
            else
            {
                locked.SetActive(false);
                icon.color = Color.white;
                name.color = new Color(220.0F / 255.0F,199.0F / 255.0F,108.0F / 255.0F);
                desc.color = new Color(215.0F / 255.0F, 215.0F / 255.0F, 215.0F / 255.0F);
            }
        }
    }

    void OnClickOpen()
    {
        // Clicks do nothing without data or while the locked marker is shown.
        if (data == null || locked.activeSelf) return;
        switch (data.curVal)
        {
            case 1:
                // Flags 1 and 2 both open the character bag form and call its OnClickSkill through
                // Invoke with no delay; flags 4, 8 and 16 go to SystemBloodLineView instead.
                CharacterBagForm form= MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHARACTER_BAG) as CharacterBagForm;
                form.Invoke("OnClickSkill",0f);	
                break;
            case 2:
                CharacterBagForm form1 = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHARACTER_BAG) as CharacterBagForm;
                form1.Invoke("OnClickSkill", 0f);
                break;
            case 4:
                SystemBloodLineView.Instance.OnClickMaxLevel();
                break;
            case 8:
                SystemBloodLineView.Instance.OnClickBeliefTrial();
                break;
            case 16:
                SystemBloodLineView.Instance.OnClickWing();
                break;
        }
       
    }
}
