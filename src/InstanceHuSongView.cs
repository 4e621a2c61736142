/*
 * Result form for the escort instance. ShowInfo shows the success or failure panel and fills the
 * reward grid and four labels from values that GameSession already holds. Closing it asks the
 * server to leave the instance before the form closes.
 */
using UnityEngine;
using ZalleVik;

public class InstanceHuSongView : Form
{
    public UILabel[] lblvalue;
    public GameObject gbSuc;
    public GameObject gbFail;
    public UIItemGrid gridreward;
    private static InstanceHuSongView m_Instance = null;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_HuSong_Result;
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

    public void ShowInfo(bool bwin,uint mapid)
    {
        gbFail.SetActive(!bwin);
        gbSuc.SetActive(bwin);
        gridreward.DataProvider = GameSession.Instance.m_lstReward;
        lblvalue[0].text = string.Format(DataManager.GetStringLangById(510000625), GameSession.Instance.m_playerCount);
        // The second value is half the player count as a percentage. For example, 3 players give
        // (int)(3 / 2 * 100) = 150.
        lblvalue[1].text = string.Format(DataManager.GetStringLangById(510000626), (int)(GameSession.Instance.m_playerCount*1f/2f*100));
        lblvalue[2].text = string.Format(DataManager.GetStringLangById(510000627), (int)(GameSession.Instance.m_hpPercent * 100));
        // The HP fraction is shown as a percentage and as that percentage doubled. For example,
        // 0.4 gives 40 here and 80 on this line.
        lblvalue[3].text = string.Format(DataManager.GetStringLangById(510000628), (int)(GameSession.Instance.m_hpPercent * 2 * 100));
    }

    void OnClickClose()
    {
        Hero.MyHero.GameServerSession.SendLeaveInstance();
        SafeClose(FormType.FORM_TYPE_HuSong_Result);
    }
}
