/*
 * Slot for one sign-in reward box: each reset reads its benefit info and shows the box's condition
 * text from the BenefitDef template, then overrides the display by state. A claimable box shows
 * the effect, the red dot and the claim text; a box that was claimed and is no longer claimable
 * shows the got icon and its text.
 */
using UnityEngine;
using ZalleVik;

public class SignBoxItemSlot : UIItemSlot {

    public GameObject sfx_rewardDis;

    public UILabel m_lblNumber;

    public UISprite m_imgItem;

    public UISprite iconGet;

    public Hero.benefitinfo uiItem;

    public GameObject go_red;

    void Awake()
    {
    }

    protected override void OnReset()
    {
        base.OnReset();
        uiItem = this.GetItemData<Hero.benefitinfo>();
        if (uiItem == null)
        {
            return;
        }

        BenefitDef.BenefitDefInfo info;
        if (BenefitDef.BenefitDefInfo.mTemplateList.TryGetValue(uiItem.Id, out info))
        {
            m_lblNumber.text = string.Format(DataManager.GetStringLangById(510001283), info.condition);
        }
        
        // Indicators are reset first so that a reused slot does not keep the previous entry's
        // state; when neither state applies, the condition text stays.
        iconGet.gameObject.SetActive(false);
        m_imgItem.color = Color.white;

        sfx_rewardDis.SetActive(false);
        go_red.SetActive(false);

        if (uiItem.CanGet)
        {
            sfx_rewardDis.SetActive(true);
            m_lblNumber.text = string.Format(DataManager.GetStringLangById(520000461));
            go_red.SetActive(true);
        }
        else if (!uiItem.CanGet && uiItem.hadGet)
        {
            iconGet.gameObject.SetActive(true);
            m_lblNumber.text = string.Format(DataManager.GetStringLangById(510001284));
        }
    }
}
