/*
 * Result form for the arena-style instance. ShowInfo shows the win or loss panel, fills the labels
 * and shows the item icon. Exit cancels pending invokes, leaves the instance and closes the form.
 * Go On opens the arena form without closing this one.
 */
using UnityEngine;
using ZalleVik;

public class InstanceJinjiView : Form
{
    public UILabel[] lblvalue;
    public GameObject gbSuc;
    public GameObject gbFail;
    public UISprite iconItem;
    private static InstanceJinjiView m_Instance = null;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_JinJi_Result;
    }
    protected override void Awake()
    {
        base.Awake();
        m_Instance = this;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
    }
    public void ShowInfo(bool bwin, uint reward,uint num,uint num1,uint rankRewad)
    {
        gbFail.SetActive(!bwin);
        gbSuc.SetActive(bwin);
        // These labels take fixed values that depend only on the result: 30 and 5 for a win, 10
        // and 2 for a loss.
        lblvalue[0].text = bwin ? "30" : "10";
        lblvalue[1].text = num.ToString();
        lblvalue[2].text = num1.ToString();
        lblvalue[3].text = rankRewad.ToString();
        lblvalue[4].text = bwin ? "5" : "2";
        iconItem.gameObject.SetActive(true);
    }

    void OnClickExit()
    {
        base.CancelInvoke();
        Hero.MyHero.GameServerSession.SendLeaveInstance();
        SafeClose(FormType.FORM_TYPE_JinJi_Result);
    }

    void OnClickGoOn()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_ARENA);
    }
}
