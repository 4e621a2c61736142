/*
 * Draws one DemonLevel row and its upgrade button by comparing the row with the level after the
 * one held in attribute 21. That next level is upgradable, lower ids are already obtained, and
 * higher ids are locked. When no next level exists, every row counts as obtained. OnClickUpLv
 * checks money type 11 against the row's needscore before sending the upgrade request, and
 * OnClickMoneyDes opens the tips for that currency.
 */
using UnityEngine;
using ZalleVik;

using Color = UnityEngine.Color;

public class DesignationTitleSlot : UIItemSlot
{

    public UILabel lblAttr1;
    public UILabel lblAttr2;
    public UILabel lblNum;
    public UIButton btn;
    public GameObject hasGetObj;

    private DemonLevel m_nextTitleItem;
    private DemonLevel title;

    protected override void OnReset()
    {
        base.OnReset();

        title = GetItemData<DemonLevel>();
        if (title != null)
        {
            lblAttr1.text = DataManager.GetStringLangById(title.nameid);
            lblAttr2.text = UnitDef.FIGHT_ATTRIBUTES[title.attrid] + "+" + title.attrvalue;
            lblNum.text = title.needscore.ToString();

            int curLvId = Hero.MyHero.selfValueMaskObject.GetI32Value(21u);

            // Every state below depends on whether the next level exists and how its id compares
            // with this row's id.
            if (DemonLevel.mTemplateList.TryGetValue((uint)(curLvId + 1), out m_nextTitleItem))
            {
                if (m_nextTitleItem.id == title.id)
                {
                    btn.gameObject.SetActive(true);

                    // For the next level, the count reads owned/needed, in green when affordable
                    // and red otherwise. For example, 300 owned against 500 needed shows a red
                    // 300/500 with the AnNiu_2 button sprite.
                    string strColor = "[ffffff]";
                    if (title.needscore > Hero.MyHero.GetMoney(11u))
                    {
                        strColor = "[ff0000]";
                        UnityHelper.ShowOrHideBtn(btn, true, string.Empty, "AnNiu_2");
                    }
                    else
                    {
                        strColor = "[00ff00]";
                        UnityHelper.ShowOrHideBtn(btn, true, string.Empty, "AnNiu(Da)");
                    }

                    lblNum.color = Color.white;

                    lblNum.text = string.Format("{0}{1}[-]/[ffffff]{2}[-]", strColor,
                        Hero.MyHero.GetMoney(11u), title.needscore);

                    hasGetObj.SetActive(false);

                }
                else if (m_nextTitleItem.id > title.id)
                {
                    // Ids below the next level are greyed and show the obtained marker with no
                    // button.
                    lblAttr1.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
                    lblAttr2.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
                    lblNum.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
                    btn.gameObject.SetActive(false);
                    hasGetObj.SetActive(true);
                }
                else
                {
                    // Ids above the next level keep a visible button, shown through ShowOrHideBtn
                    // with false.
                    lblAttr1.color = new Color(0.3882353f, 0.3882353f, 0.3882353f);
                    lblAttr2.color = new Color(0.3882353f, 0.3882353f, 0.3882353f);
                    lblNum.color = new Color(0.3882353f, 0.3882353f, 0.3882353f);

                    btn.gameObject.SetActive(true);
                    UnityHelper.ShowOrHideBtn(btn, false, string.Empty, "AnNiu_2");
                    hasGetObj.SetActive(false);
                }
            }
            else
            {
                // No next level exists, so this row is shown as obtained like the lower ones.
                lblAttr1.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
                lblAttr2.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
                lblNum.color = new Color(0.22745098f, 0.22745098f, 0.22745098f);
                btn.gameObject.SetActive(false);
                hasGetObj.SetActive(true);
            }
        }
        
   }

    private void OnClickUpLv()
    {
        // Only affordability is checked locally; a shortfall shows a message and sends nothing.
        if (title != null)
        {
            // 场景获得积分不足
            if (title.needscore > Hero.MyHero.GetMoney(11u))
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000480u), true);
                return;
            }

            GameSession.Instance.m_CharacterHandler.SendMsgCode(2450);
        }
        
    }

    private void OnClickMoneyDes()
    {
        // Opens the money tips for CurrencyType.eDemonScore.
        GameTipMoney moneyTips = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        moneyTips.SetMoney(CurrencyType.eDemonScore);
    }
}
