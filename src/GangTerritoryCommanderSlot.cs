/*
 * Grid slot listing one gang member as a possible commander in the territory fight form. OnReset
 * fills in the member's portrait, level, class, fighting power, contribution and title. It shows
 * the selected marker instead of the select button when the member's id matches the form's
 * CommanderId. A click sends a manor leader request for the form's selected manor and then closes
 * the commander change panel.
 */
using UnityEngine;
using ZalleVik;

public class GangTerritoryCommanderSlot : UIItemSlot
{
    public UISprite playerIcon;
    public UILabel playerLevel;
    public UILabel playerName;
    public UILabel playerClass;
    public UILabel playerFight;
    public UILabel playerContribute;
    public UILabel playerTitle;
    public GameObject selectBtnObj;
    public GameObject selectedObj;

    GangMember data;
    
    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<GangMember>();
        if (data != null)
        {
            IconSet.Instance.SetPlayerHeadIconClass(playerIcon, (PlayerClass)data.cls);
            playerLevel.text = data.level.ToString();
            playerName.text = data.playerName;
            playerClass.text = DataManager.GetPlayerClassById(data.cls);
            playerFight.text = data.lastFighting.ToString();
            playerContribute.text = data.contribute.ToString();
            playerTitle.text = DataManager.GetTitleName((GANG_TITLE_TYPE)data.title);

            // playerId is cast to long so it can be compared with CommanderId.
            if (GangTerritoryFightForm.Instance.CommanderId == (long)data.playerId)
            {
                selectBtnObj.SetActive(false);
                selectedObj.SetActive(true);
            }
            else
            {
                selectBtnObj.SetActive(true);
                selectedObj.SetActive(false);
            }
        }
    }

    public override void OnClickItem()
    {
        // No request is sent until a manor is selected (an id above zero) and the slot has member
        // data.
        if (GangTerritoryFightForm.Instance.selectManorId <= 0) return;
        if (data == null) return;
        Hero.MyHero.GameServerSession.m_GangHandler.SendSetManorLeader(GangTerritoryFightForm.Instance.selectManorId, data.playerId);
        GangTerritoryFightForm.Instance.OnClickCloseCommanderChange();
    }
}
