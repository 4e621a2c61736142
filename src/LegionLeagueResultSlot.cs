/*
 * Fills one row of a league result list from the LeagueResult bound to the slot each time the slot
 * is reset. Kill counts, class icon and name come straight from the data. The contribution column
 * shows only when the league handler's m_Result is nonzero. The third column and the commander
 * marker depend on whether LegionLeagueResultForm reports IsMajor.
 */
using UnityEngine;
using ZalleVik;

public class LegionLeagueResultSlot : UIItemSlot
{
    public UILabel killNum;
    public UILabel maxKill;
    public UILabel destroyGuard;
    public UILabel rewardContribute;

    public UISprite playerClass;
    public UILabel playerName;
    public GameObject commanderObj;
    public UILabel commanderName;
    
    private LeagueResult data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<LeagueResult>();
        if (data != null)
        {
            killNum.text = data.killNum.ToString();
            maxKill.text = data.maxkillPlayrenum.ToString();
            if (Hero.MyHero.GameServerSession.m_leagueHandler.m_Result != 0)
            {
                rewardContribute.text = data.gangContribute.ToString();
            }
            else
            {
                rewardContribute.text = string.Empty;
            }

            // Hidden first so that a reused slot does not keep the marker from an earlier row.
            commanderObj.SetActive(false);
            if (LegionLeagueResultForm.Instance.IsMajor)
            {
                destroyGuard.text = data.killArrowNum.ToString();
                // data.color is a 1-based index into commanderId, so color 1 reads element 0; a
                // stored id of 0 means no commander, so a zero guid never matches.
                if (Hero.MyHero.GameServerSession.m_leagueHandler.commanderId[data.color - 1] != 0 && data.guid == Hero.MyHero.GameServerSession.m_leagueHandler.commanderId[data.color - 1])
                {
                    commanderObj.SetActive(true);
                    commanderName.text = DataManager.GetStringLangById(510001538);
                }
            }
            else
            {
                destroyGuard.text = data.crystalMine.ToString();
            }
            
            IconSet.Instance.SetPlayerHeadIconClass(playerClass, (PlayerClass)data.cls);
            playerName.text = data.name;
        }
    }
    
}
