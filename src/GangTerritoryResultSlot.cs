/*
 * Shows one settled territory battle: the tile name, attacker and defender labels with win or lose
 * images, and the lucky-reward player with a one-item reward grid. A side counts as absent when
 * either part of its gang id is zero; its panel is then hidden and a placeholder is shown instead.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class GangTerritoryResultSlot : UIItemSlot
{
    public UILabel mapName;
    public GameObject attackObj;
    public UILabel attackResult;
    public UILabel attackName;
    public GameObject noAttackObj;

    public GameObject defenceObj;
    public UILabel defenceResult;
    public UILabel defenceName;
    public GameObject noDefenceObj;

    public GameObject luckyRewardObj;
    public UISprite playerIcon;
    public UILabel playerLevel;
    public UILabel playerName;
    public UIItemGrid luckyRewardGrid;
    public UISprite attackResultImg;
    public UISprite defenceResultImg;

    ManorBattleVS data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<ManorBattleVS>();
        ManorConfig config;
        // Nothing is updated when there is no data or when the manor id is missing from the config
        // table.
        if (data != null && ManorConfig.mTemplateList.TryGetValue(data._manorId, out config))
        {
            mapName.text = DataManager.GetStringLangById(config._nameId);
            if (data._defender._globalGangId._gsId == 0 || data._defender._globalGangId._gangId == 0)
            {
                defenceObj.SetActive(false);
                noDefenceObj.SetActive(true);
            }
            else
            {
                defenceObj.SetActive(true);
                noDefenceObj.SetActive(false);
            }
            if (data._attacker._globalGangId._gsId == 0 || data._attacker._globalGangId._gangId == 0)
            {
                attackObj.SetActive(false);
                noAttackObj.SetActive(true);
            }
            else
            {
                attackObj.SetActive(true);
                noAttackObj.SetActive(false);
            }
            // A name is written only for a side whose panel is shown, using the same
            // server-and-gang format string as the map tiles.
            if (attackObj.activeSelf)
                attackName.text = string.Format(DataManager.GetStringLangById(510001414), data._attacker._globalGangId._gsId, data._attacker._gangName);
            if (defenceObj.activeSelf)
                defenceName.text = string.Format(DataManager.GetStringLangById(510001414), data._defender._globalGangId._gsId, data._defender._gangName);

            // The attacker wins only when both parts of the winner id equal the attacker's. Any
            // other winner, including none, marks the attacker as lost and the defender as won.
            if (data._result._winner._gsId == data._attacker._globalGangId._gsId && 
                data._result._winner._gangId == data._attacker._globalGangId._gangId)
            {
                attackResultImg.spriteName = "te_win";
                if (defenceObj.activeSelf)
                    defenceResultImg.spriteName = "te_lose";

            }
            else
            {
                attackResultImg.spriteName = "te_lose";
                defenceResultImg.spriteName = "te_win";
            }
            // A zero player id means no lucky reward was given, so the reward panel is hidden.
            if (data._result._prizePlayer._player == 0)
            {
                luckyRewardObj.SetActive(false);
            }
            else
            {
                luckyRewardObj.SetActive(true);
                IconSet.Instance.SetPlayerHeadIconClass(playerIcon, (PlayerClass)data._result._prizePlayer._playerCls);
                playerLevel.text = data._result._prizePlayer._playerLv.ToString();
                playerName.text = data._result._prizePlayer._playerName;
                List<UIItemData> item = new List<UIItemData>();
                // The grid receives a one-item list, or an empty list when CreateGameItemData
                // returns null.
                UIGameItemData itemData = Item.CreateGameItemData(10702011, 1);
                if (itemData != null)
                    item.Add(itemData);
                luckyRewardGrid.DataProvider = item;
            }
        }
    }
}
