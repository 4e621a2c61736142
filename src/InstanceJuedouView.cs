/*
 * Duel result form. It shows win or loss with the current streak, the best streak and the reward,
 * and it counts down before closing on its own. When the countdown ends, the hero may rejoin the
 * arena queue, and a request to leave the instance is sent.
 */
using UnityEngine;
using ZalleVik;

public class InstanceJuedouView : Form
{
    public UILabel[] lblInfo;
    public UILabel[] lblvalue;
    public UILabel lblTime;
    public GameObject gbSuc;
    public GameObject gbFail;
    private static InstanceJuedouView m_Instance = null;
    int secondsLeft;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_Jue_Dou_Result;
    }
    protected override void Awake()
    {
        base.Awake();
        m_Instance = this;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        secondsLeft = 5;
        // The first tick runs at once, so the label shows 4, 3, 2, 1 and 0 over about four
        // seconds.
        InvokeRepeating("ShowTime", 0, 1f);
    }

    void ShowTime()
    {
        secondsLeft--;
        lblTime.text = string.Format(DataManager.GetStringLangById(98335115), secondsLeft);
        // OnClickClose cancels this repeat. The rejoin happens only when feature 14 is open and
        // the arena type is eArenaCount. The leave request is sent in every case.
        if (secondsLeft == 0)
        {
            OnClickClose();
            bool isOpen = UnityHelper.IsNowOpen(14);
            if (isOpen)
            {
                if (Hero.MyHero.m_Arena.arenaType == ArenaType.eArenaCount)
                {
                    Hero.MyHero.GameServerSession.m_ArenaHandler.SendJoinArena(0, ArenaType.eArenaTypeBegin, true);
                }
            }
            Hero.MyHero.GameServerSession.SendLeaveInstance();
        }
    }

	public void ShowInfo(bool bwin, uint cuwin, uint maxwin, uint reward)
	{
		gbFail.SetActive(!bwin);
		gbSuc.SetActive(bwin);
		lblvalue[0].text = cuwin.ToString();
		lblvalue[1].text = maxwin.ToString();
		lblvalue[2].text = reward.ToString();
	}		

	void OnClickClose()
	{
        CancelInvoke();
		SafeClose(FormType.FORM_TYPE_Jue_Dou_Result);
	}
}
