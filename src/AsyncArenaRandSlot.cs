/*
 * Shows one random arena opponent with rank, level, power and the score a win would earn, and
 * sends a challenge when its fight button is pressed. Opponent fields come from positional slots
 * of rankItem.data and rankItem.str. Once isFight is set, the button is replaced by a win or loss
 * label colored green or red.
 */
using static Hero;
using ZalleVik;
using UnityEngine;

public class AsyncArenaRandSlot : UIItemSlot
{
    public UISprite icon;
    public UILabel lblName;
    public UILabel cultivateLevel;
    public UILabel lblLevel;
    public UILabel lblRanking;
    public UILabel lblPvpScore;
    public UILabel lblFightValue;
    public UILabel lblIsFight;
    public GameObject fightBtn;
    public UILabel lblduty;
    public UISprite iconDuty;
    private FightRandItem data;
    /// <summary>
    /// Holds the Time.time of the last challenge sent, and stays 0 until one is sent; it is used to
    /// drop repeat clicks.
    /// </summary>
    private float clicktime;

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    private void OnClickInvite()
    {
    }

    private void OnClickFight()
    {
        if (this.data != null)
        {
            // Clicks within 2 seconds of a sent challenge are dropped. The zero check lets the
            // first click through even during the first 2 seconds of play.
            if ((Time.time - this.clicktime) < 2f)
            {
                if (this.clicktime != 0f)
                {
                    return;
                }
            }
            // The checks run in order and stop at the first failure: already fought, no entries
            // left under key 0, hero value 0x18 nonzero, or the hero is in a team.
            if (this.data.isFight)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001467), true);
            }
            else if (MyHero.m_MapInstanceTime[0]._time <= 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001468), true);
            }
            else if (MyHero.GetU32Value(0x18) != 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001469), true);
            }
            else if (MyHero.m_Team != null)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100678), true);
            }
            else
            {
                this.clicktime = Time.time;
                MyHero.GameServerSession.m_ArenaHandler.SendAsyncArenaChall(this.data.rankItem.data[1]);
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        this.data = base.GetItemData<FightRandItem>();
        if (this.data != null)
        {
            // data[2] is read as the player class for both the head icon and the class icon and
            // label.
            IconSet.Instance.SetPlayerHeadIconClass(this.icon, (PlayerClass) ((int) this.data.rankItem.data[2]));
            this.cultivateLevel.text = string.Empty;
            this.lblName.text = this.data.rankItem.str[0];
            this.lblLevel.text = this.data.rankItem.data[3].ToString();
            this.lblRanking.text = (this.data.rankItem.data[0] == 0) ? DataManager.GetStringLangById(510001464) : this.data.rankItem.data[0].ToString();
            // The base win score doubles when data[6] is nonzero. A streak bonus of
            // (n+1)^2/1.38^2, with n as contiwincount capped at 10, is then added and truncated. n
            // 0 adds 0, and n 10 adds 63 (11/1.38*11/1.38 is about 63.5).
            int pvpScore = (int) Arena.WIN_ASYNC_ARENA_SCORE;
            pvpScore *= (this.data.rankItem.data[6] == 0) ? 1 : 2;
            pvpScore += (int) ((((Mathf.Min((float) MyHero.m_AsyncSmash.contiwincount, 10f) + 1f) / 1.38f) * (Mathf.Min((float) MyHero.m_AsyncSmash.contiwincount, 10f) + 1f)) / 1.38f);
            this.lblPvpScore.text = pvpScore.ToString();
            this.lblFightValue.text = this.data.rankItem.data[5].ToString();
            if (!this.data.isFight)
            {
                this.fightBtn.SetActive(true);
                this.lblIsFight.gameObject.SetActive(false);
            }
            else
            {
                this.fightBtn.SetActive(false);
                this.lblIsFight.gameObject.SetActive(true);
                if (this.data.isWin)
                {
                    this.lblIsFight.text = DataManager.GetStringLangById(510001465);
                    this.lblIsFight.color = Color.green;
                }
                else
                {
                    this.lblIsFight.text = DataManager.GetStringLangById(510001466);
                    this.lblIsFight.color = Color.red;
                }
            }
            UnityHelper.SetClassByIcon((PlayerClass) ((int) this.data.rankItem.data[2]), this.iconDuty);
            this.lblduty.text = DataManager.GetPlayerClassById(this.data.rankItem.data[2]);
        }
    }
}
