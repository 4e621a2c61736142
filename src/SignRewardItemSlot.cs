/*
 * Slot for one sign-in reward: each reset finds the benefit template and its item box, then shows
 * the box's first item with its icon, quality frame and count, or a currency when the first item
 * id is 0. The claimed marker and the claimable effect are set from the benefit state, but only
 * when the template is found.
 */
using UnityEngine;
using ZalleVik;

public class SignRewardItemSlot : UIItemSlot
{

    public UILabel m_lblNumber;

    public UISprite m_imgItem;

    public UISprite m_imgItemQuality;

    public UILabel m_lblVipInfo;

    public UISprite iconSign;

    public UILabel m_lblGemLevel;

    public Hero.benefitinfo uiItem;

    ItemBoxDef itembox;

    public GameObject gbFx;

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
        itembox = null;
        // Gem level text is cleared so that a reused slot does not show a previous level.
        if (m_lblGemLevel != null)
        {
            m_lblGemLevel.text = string.Empty;
        }

        BenefitDef.BenefitDefInfo info;
        if (BenefitDef.BenefitDefInfo.mTemplateList.TryGetValue(uiItem.Id, out info))
        {
            if(ItemBoxDef.mTemplateList.TryGetValue(info.itemboxid, out itembox))
            {
                if (itembox.itemid[0] != 0)
                {
                    DataManager.GetItemIconPath( itembox.itemid[0], m_imgItem);
                    DataManager.GetItemQualitySprite(itembox.itemid[0], m_imgItemQuality);
                    m_lblNumber.text = itembox.itemnum[0].ToString();

                    if (m_lblGemLevel != null)
                    {
                        m_lblGemLevel.gameObject.SetActive(false);
                        ItemPrototype ip = null;
                        // The level label is shown only for blind-box gems and is formatted with
                        // the prototype's level.
                        if (ItemPrototype.mTemplateList.TryGetValue(itembox.itemid[0], out ip) && ip.type == (uint)PackType.ItemEnum.e_gem && ip.subType == (uint)PackType.GemSubType.eBlindBox)
                        {
                            m_lblGemLevel.text = string.Format(DataManager.GetStringLangById(510000772), ip.level);
                            m_lblGemLevel.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    // Each non-zero money entry overwrites the display, so the last one wins; for
                    // example, money {0, 100, 50} shows moneyType[2] with 50.
                    for (int i = 0; i < itembox.money.Length; ++i)
                    {
                        if (itembox.money[i] != 0)
                        {
                            CurrencyType type = (CurrencyType)itembox.moneyType[i];
                            DataManager.GetIconPathByMoneyType(m_imgItem, type);
                            DataManager.GetCurrencyQualitySprite(type, m_imgItemQuality);
                            m_lblNumber.text = itembox.money[i].ToString();
                        }
                    }
                }

                 m_lblVipInfo.gameObject.transform.parent.gameObject.SetActive(false);
            }

            // Claimed and no longer claimable shows the sign icon; claimable and not yet claimed
            // shows the effect object.
            if (!uiItem.CanGet && uiItem.hadGet)
            {
                iconSign.gameObject.SetActive(true);
            }
            else
            {
                iconSign.gameObject.SetActive(false);
            }

            if (!uiItem.hadGet && uiItem.CanGet)
            {
                gbFx.SetActive(true);
            }
            else
            {
                gbFx.SetActive(false);
            }
        }
    }
}
