/*
 * Shows one pending gang application from the gang's apply list, hides it once it is stale, and
 * sends accept or refuse for that applicant.
 */
using UnityEngine;
using ZalleVik;
public class InviteItemSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel level;
    public UILabel cls;
    public UISprite icon;
    public UILabel fight;
    private GangAddItem item;
    public Transform[] buttons;
    protected override void Awake()
    {
        base.Awake();
        // Each row styles its own buttons, cloned from the grid's unstyled template.
        DataManager.ChangeButton(buttons);
    }
    protected override void OnReset()
    {
        // An index of -1 marks a slot with no data row.
        if (nIndex == -1)
            return;
        item = Hero.MyHero.m_gang.gangApplyList[nIndex];
        //相差30分钟自动删除
        if (item.applyTime + 1800 < Hero.MyHero.GameServerTime)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }
        NGUITools.SetActive(gameObject, true);
        lblName.text = item.reqAddName;
        level.text = item.reqLevel.ToString();
        cls.text = DataManager.GetPlayerClassById(item.cls);
        icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)item.cls);
        fight.text = item.fight.ToString();
    }
    /// <summary>
    /// Both buttons answer with the applicant id cached by the last OnReset.
    /// </summary>
    void OnClickRefuse()
    {
        Hero.MyHero.GameServerSession.m_GangHandler.SendAddResponse(item.reqAddId, false);
    }
    void OnClickAgree()
    {
        Hero.MyHero.GameServerSession.m_GangHandler.SendAddResponse(item.reqAddId, true);
    }
}
