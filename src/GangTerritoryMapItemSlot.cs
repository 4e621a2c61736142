/*
 * Fills one tile of the territory map from either a bid record or a static config entry. It tints
 * the tile by owner, chooses which of three marker icons to show, and then lays those markers out
 * side by side. OnReset first settles dataConfig, which is replaced by the table entry for the
 * bid's manor when a bid is present. It then sets the lucky-reward marker from the gang handler's
 * prize box. During the cross-server signup module it sets the can-buy marker; otherwise it sets
 * the battle markers. Positions are set last because they depend on which markers ended up active.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// 据点界面地图块
/// </summary>
public class GangTerritoryMapItemSlot : UIItemSlot
{
    public static float bgAlpha = 0.627451f;
    public UISprite mapBg;
    public GameObject luckyReward;      // 幸运奖励标志
    public GameObject flagCanBuy;       // 可以购买据点标志
    public UISprite fightFlag;          // 占领了据点的标志
    public GameObject currFightFlag;    // 正在攻占据点标志
    public UILabel gangName;            // 帮派名称
    public ManorBid dataTemp;  // 数据临时变量
    public ManorConfig dataConfig;  // 静态表中数据

    protected override void OnReset()
    {
        base.OnReset();
        dataTemp = GetItemData<ManorBid>();
        dataConfig = GetItemData<ManorConfig>();
        // With neither data type present, the method returns and the markers keep whatever state
        // they had before.
        if (dataTemp == null && dataConfig == null) return;
        // Unowned tiles get a white tint; the owner branch below replaces it.
        mapBg.color = new Color(1, 1, 1, bgAlpha);     // 地块的颜色按照帮派分配，
        gangName.text = string.Empty;
        if (dataTemp != null)
        {
            // An owner is identified by the pair of server id and gang id, so both must equal the
            // hero's before the tile counts as the hero's own.
            if (Hero.MyHero.m_gang != null && dataTemp._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && 
                dataTemp._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
            {    // 如果是自己本帮派的占领据点则用蓝色表示
                mapBg.color = new Color(17 / 255f, 166 / 255f, 1, bgAlpha);
            }
            else 
            {   // 如果是其他帮派的占领据点则用红色表示
                mapBg.color = new Color( 255/255f, 58/255f, 58/255f, bgAlpha);
            }
            gangName.text = string.Format(DataManager.GetStringLangById(510001414), dataTemp._globalGangId._gsId, dataTemp._gangName);
            // For bid data, dataConfig is replaced by the table entry for the bid's manor, so the
            // checks below read config fields the same way in both cases.
            ManorConfig.mTemplateList.TryGetValue(dataTemp._manorId, out dataConfig);
        }
        // 可以幸运奖励
        if (Hero.MyHero.GameServerSession.m_GangHandler.isInWeek == 1u &&
            Hero.MyHero.GameServerSession.m_GangHandler.prizeBox._prizeManorIds.Contains(dataConfig._id))
        {
            luckyReward.SetActive(true);
        }
        else
        {
            luckyReward.SetActive(false);
        }

        // Both battle markers start hidden; only the non-signup branch can turn them back on.
        fightFlag.gameObject.SetActive(false);
        
        currFightFlag.SetActive(false);
        if (Hero.MyHero.m_gang == null)        // 如果还没有帮派则不能购买
        {
            flagCanBuy.SetActive(false);
        }
        else if (GangTerritoryFightForm.Instance.ActiveType == Struct_ModuleConfig.EModule.CROSS_SIGNUP)
        {
            if (GangTerritoryFightForm.Instance.IsActiveStart == false)
            {
                flagCanBuy.SetActive(false);
            }
            else 
            {
                // A nonzero hasBuyManor id means a purchase is recorded, and then only that one
                // tile is flagged.
                if (Hero.MyHero.GameServerSession.m_GangHandler.hasBuyManor._manorId != 0)
                {   // 已购买据点可以对应的地图块上可以有标志
                    if (dataConfig._id == Hero.MyHero.GameServerSession.m_GangHandler.hasBuyManor._manorId)
                    {
                        flagCanBuy.SetActive(true);
                    }
                    else
                    {
                        flagCanBuy.SetActive(false);
                    }
                }
                else
                {
                    // With an empty hasBuyList, only level-1 tiles are flagged.
                    if (GangTerritoryFightForm.Instance.hasBuyList.Count == 0)      // 还未购买
                    {   // 还没有购买据点之前只有交战区的地图块闪烁
                        if (dataConfig._level == 1)
                        {
                            flagCanBuy.SetActive(true);
                        }
                        else
                        {
                            flagCanBuy.SetActive(false);
                        }
                    }
                    else if (dataConfig._level == 1 || dataConfig._level == 2)  // 已到据点的帮派可以购买本地图块的交战区
                    {
                        flagCanBuy.SetActive(false);
                        // 交战区可以购买条件是必须已拥有相邻的侵占区或交战区
                        foreach (var item in GangTerritoryFightForm.Instance.hasBuyList)
                        {
                            ManorConfig config;
                            if (ManorConfig.mTemplateList.TryGetValue(item._manorId, out config))
                            {
                                for (int i = 0; i < config._neighbor.Length; i++)
                                {   // 相邻且未购买则可以显示标志
                                    // The activeSelf check skips further SetActive calls once one
                                    // neighbor has matched.
                                    if (config._neighbor[i] == dataConfig._id &&
                                        GangTerritoryFightForm.Instance.hasBuyList.Find(k=>k._manorId == dataConfig._id) == null &&    // 还未购买此地图块
                                        flagCanBuy.activeSelf == false)
                                    {
                                        flagCanBuy.SetActive(true);
                                    }
                                }
                            }
                        }
                    }
                    else // 可以购买侵占区必须已拥有相邻的交战区
                    {
                        // Tiles of other levels need a purchased neighbor of level 2 or higher;
                        // purchases below level 2 are skipped.
                        flagCanBuy.SetActive(false);
                        foreach (var item in GangTerritoryFightForm.Instance.hasBuyList)
                        {
                            ManorConfig config;
                            if (ManorConfig.mTemplateList.TryGetValue(item._manorId, out config))
                            {
                                if (config._level < 2)  // 如果已购买的属于侵占区则跳过
                                    continue;
                                for (int i = 0; i < config._neighbor.Length; i++)
                                {
                                    if (config._neighbor[i] == dataConfig._id && // 相邻且未购买则可以显示标志
                                        GangTerritoryFightForm.Instance.hasBuyList.Find(k=>k._manorId == dataConfig._id) == null &&
                                        flagCanBuy.activeSelf == false)
                                    {
                                        flagCanBuy.SetActive(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else // 显示哪块地图已被占领
        {
            // Outside signup, the buy marker is hidden and the tile shows battle state instead.
            flagCanBuy.SetActive(false);

            // 是否是交战的帮派
            ManorBattleVS battle;
            // A battle counts as live when this tile has an entry whose attacker ids are both
            // nonzero and whose winner ids are both zero.
            if (Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic.TryGetValue(dataConfig._id, out battle) &&
                battle._attacker._globalGangId._gsId != 0 && battle._attacker._globalGangId._gangId != 0 &&
                battle._result._winner._gsId == 0 && battle._result._winner._gangId == 0)
            {   // 说明是交战帮派
                fightFlag.gameObject.SetActive(true);
                // The scale is reset and the tween disabled so the flag starts still; the tween is
                // switched on again only for the current fight below.
                fightFlag.transform.localScale = Vector3.one;
                var ts = fightFlag.GetComponent<TweenScale>();
                if (ts != null)
                    ts.enabled = false;
                // The flag is white when the hero's gang is either the attacker or the defender,
                // and gray otherwise.
                if (Hero.MyHero.m_gang != null && // 交战的帮派的旗子变成亮白色，否则为暗色
                      ((battle._attacker._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId &&
                      battle._attacker._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id) ||
                      (battle._defender._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId &&
                      battle._defender._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)))
                {
                    fightFlag.color = Color.white;
                }
                else
                {
                    fightFlag.color = Color.gray;
                }
                // The pulse and current-fight marker require the battle's time index plus 66 to
                // equal the numeric value of the active module type, and both sides to have
                // nonzero ids.
                if (battle._battleTimeIdx + 66u == (uint)GangTerritoryFightForm.Instance.ActiveType &&
                    battle._attacker._globalGangId._gsId != 0 && battle._attacker._globalGangId._gangId != 0 &&
                    battle._defender._globalGangId._gsId != 0 && battle._defender._globalGangId._gangId != 0)
                {
                    // The fight is shown while the activity runs, or before it starts once the
                    // remaining time is at or below COUNT_DOWN_TIME.
                    if ((GangTerritoryFightForm.Instance.IsActiveStart == false && GangTerritoryFightForm.Instance._TimeRemain <= GangTerritoryFightForm.COUNT_DOWN_TIME) ||
                        GangTerritoryFightForm.Instance.IsActiveStart == true)
                    {
                        if (ts != null)
                            ts.enabled = true;
                        currFightFlag.SetActive(true);
                    }
                }
            }
        }

        // 改变地图快的位置图标摆放位置
        if (luckyReward.activeSelf)
        {   // 有幸运奖励怎么摆放
            // The lucky marker shifts 18 units left and the other active marker 18 units right;
            // when the lucky marker is alone, it is centered.
            if (flagCanBuy.activeSelf)
            {
                luckyReward.transform.localPosition = new Vector3(-18, 0, 0);
                flagCanBuy.transform.localPosition = new Vector3(18, 0, 0);
            }
            else if (fightFlag.gameObject.activeSelf)
            {
                luckyReward.transform.localPosition = new Vector3(-18, 0, 0);
                fightFlag.gameObject.transform.localPosition = new Vector3(18, 0, 0);
            }
            else
            {
                luckyReward.transform.localPosition = Vector3.zero;
            }
        }
        else
        {   // 没有幸运奖励怎么摆放
            // Without a lucky marker, whichever single marker is active is centered.
            if (flagCanBuy.activeSelf)
            {
                flagCanBuy.transform.localPosition = Vector3.zero;
            }
            else if (fightFlag.gameObject.activeSelf)
            {
                fightFlag.gameObject.transform.localPosition = Vector3.zero;
            }
        }
    }

    // 点击地图块
    public override void OnClickItem()
    {
        // Hands this slot to the fight form's SetMapInfo setter as the selected tile.
        GangTerritoryFightForm.Instance.SetMapInfo = this;
    }
}
