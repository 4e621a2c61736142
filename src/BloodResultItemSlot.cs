/*
 * Renders one raid loot roll entry from its RollData, showing the item name, level, icon and
 * quality, the player's roll status, the highest roll and, once the result view reaches its Result
 * step, who won the item. The two button handlers send the player's roll or pass to the team
 * handler, and the tips handler opens an item tooltip. OnReset must run first so that m_roll is
 * set before any click handler uses it.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// 团队掷骰归属 战利品条目
/// </summary>
public class BloodResultItemSlot : ZalleVik.UIItemSlot
{
    public UILabel lblname;
    public UISprite icon;
    public UISprite iconQulity;
    public UILabel lblPoint;
    public UILabel lbl_maxPoint;
    public UILabel lbl_getName;
    public GameObject btnGroup;
    private RollData m_roll;

    protected override void OnReset()
    {
        base.OnReset();
        m_roll = GetItemData<RollData>();
        if(m_roll != null)
        {
            lbl_getName.text = string.Empty;
            ItemPrototype p = DataManager.GetItemPrototype(m_roll.itemId);
            lblname.text = string.Format(DataManager.GetStringLangById(569), DataManager.GetItemName(m_roll.itemId), p.level.ToString());
            DataManager.GetItemIconPath(m_roll.itemId, icon);
            DataManager.GetItemQualitySprite(m_roll.itemId, iconQulity);


            // State 0 means no choice has been made yet, so the roll buttons are shown. State 1
            // shows the rolled point. State 2 shows a fixed localized text. Any other state leaves
            // the point label and the buttons as they were.
            if(m_roll.state == 0)
            {
                lblPoint.text = string.Empty;
                ShowBtnGroup(true);
            }
            else if(m_roll.state == 1)
            {
                lblPoint.text = m_roll.point.ToString();
                ShowBtnGroup(false);
            }
            else if (m_roll.state == 2)
            {
                lblPoint.text = DataManager.GetStringLangById(510000570);
                ShowBtnGroup(false);
            }
            // A maxPoint of 0 is shown as the template with an empty argument rather than "0".
            if(m_roll.maxPoint == 0)
            {
                lbl_maxPoint.text = string.Format(DataManager.GetStringLangById(510000571), string.Empty);
            }
            else
            {
                lbl_maxPoint.text = string.Format(DataManager.GetStringLangById(510000571), m_roll.maxPoint);
            }
            // A resultState of 2 overrides the max-point text set just above.
            if(m_roll.resultState == 2)
            {
                lbl_maxPoint.text = string.Format(DataManager.GetStringLangById(510000571), DataManager.GetStringLangById(510000574));
            }
            if (BloodResultView.Instance.m_resultStep == BloodResultView.ResultStep.Result)
            {
                // The winner dictionary is checked before the no-winner dictionary. If the item id
                // is in neither, the name label stays empty from its earlier reset. The name found
                // is also written into m_roll.getName.
                if (Hero.MyHero.GameServerSession.m_TeamHandler.m_getNameDic.TryGetValue(m_roll.itemId, out m_roll.getName))
                {
                    lbl_getName.text = string.Format(DataManager.GetStringLangById(510000575), m_roll.getName);
                }
                else if (Hero.MyHero.GameServerSession.m_TeamHandler.m_getNoGetDic.TryGetValue(m_roll.itemId, out m_roll.getName))
                {
                    lbl_getName.text = string.Format(DataManager.GetStringLangById(97100623), m_roll.getName);
                }
                
                btnGroup.SetActive(false);
            }

        }
    }

    /// <summary>
    /// The buttons and the winner label are shown one at a time, never together.
    /// </summary>
    private void ShowBtnGroup(bool isShow)
    {
        btnGroup.SetActive(isShow);
        lbl_getName.gameObject.SetActive(!isShow);
    }
    void OnClickIgnor()
    {
        // A second argument of 0 passes on the item; OnClickRoll sends 1 to roll for it.
        GameSession.Instance.m_TeamHandler.SendRaid_Roll(m_roll.itemId, 0);
    }

    void OnClickRoll()
    {
        GameSession.Instance.m_TeamHandler.SendRaid_Roll(m_roll.itemId, 1);
    }

    void OnClickShowTips()
    {
        // The pushed GameTips form is cast to GameTipItem, and a quantity of 1 is used for the
        // preview item.
        GameTipItem target = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
        UIGameItemData uidata = Item.CreateGameItemData(m_roll.itemId, 1);
        target.SetItem(uidata.pItem, 7, true);
    }
}
