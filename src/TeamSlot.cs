/*
 * Team summary entry for a commander panel. OnReset counts members with a non-zero _guid, totals
 * their fighting values and fills member icons and levels consecutively. It then chooses one of
 * three displays: no members, no valid tower target, or an attack or defense order. The tower is
 * looked up in AppGame's creature dictionary and compared with the hero's team field. Clicking
 * makes this entry GangCommanderForm's selected team.
 */
using UnityEngine;
using ZalleVik;


public class TeamSlot : UIItemSlot
{
    /// <summary>
    /// Set in OnReset to the number of members with a non-zero _guid.
    /// </summary>
    public uint mTeamNum { get; set; }

    public UILabel teamNum;
    public UILabel teamFight;
    public GameObject attackState;
    public UISprite attackIcon;
    public UISprite towerIcon;

    public GameObject noOrderState;
    public UILabel noOrderLbl;

    public UISprite[] iconPlayer;
    public UILabel[] lbllv;

    private BaseCommanderInfo.BattleTeam data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<BaseCommanderInfo.BattleTeam>();

        // When no BattleTeam is attached, nothing is redrawn and the previous display remains.
        if (data != null)
        {
            uint memberCount = 0;
            uint fight = 0;
            // Hiding every icon first means leftovers from a previous team never stay visible.
            for (int i = 0; i < iconPlayer.Length; i++)
                iconPlayer[i].parent.gameObject.SetActive(false);

            // j advances only for real members, so icons are packed from the first position. The
            // count of such members must not exceed iconPlayer.Length or lbllv.Length.
            var j = 0;
            for (int i = 0; i < data._members.Count; ++i)
            {
                if (data._members[i]._guid != 0)
                {
                    memberCount += 1;
                    fight += data._members[i]._fight;

                    iconPlayer[j].parent.gameObject.SetActive(true);
                    UnityHelper.SetClassIcon((PlayerClass)data._members[i]._class, iconPlayer[j]);
                    lbllv[j].text = data._members[i]._level.ToString();
                    j++;
                }
            }
            mTeamNum = memberCount;
            teamNum.text = string.Format(DataManager.GetStringLangById(510000874), nIndex + 1);
            teamFight.text = fight.ToString();
            // Two empty states use different texts: one for a team with no members, and one shared
            // by an unset target and a target missing from the dictionary.
            if (memberCount == 0)
            {
                attackState.SetActive(false);
                noOrderState.SetActive(true);
                noOrderLbl.text = DataManager.GetStringLangById(510000875);
            }
            else
            {
                if (data._target <= 0)
                {
                    attackState.SetActive(false);
                    noOrderState.SetActive(true);
                    noOrderLbl.text = DataManager.GetStringLangById(510000876);
                }
                else
                {
                    LocatableController locate;
                    // The dictionary key is built with MAKE_GUID from the tower entity type and
                    // the stored target value.
                    if (!AppGame.Instance.m_CreatureDir.TryGetValue(ObjectDef.MAKE_GUID(EntityType.ENTITY_TYPE_CREATURE_TOWER, data._target), out locate))
                    {
                        attackState.SetActive(false);
                        noOrderState.SetActive(true);
                        noOrderLbl.text = DataManager.GetStringLangById(510000876);
                    }
                    else
                    {
                        attackState.SetActive(true);
                        noOrderState.SetActive(false);

                        CreatureController target = locate as CreatureController;
                        if (locate != null)
                        {
                            int myTeam = Hero.MyHero.GetI32Value((int)FieldCreature.FIELD_I32_TEAM);
                            int targetTeam = target.m_Creature.GetI32Value((int)FieldCreature.FIELD_I32_TEAM);
                            string icon = string.Empty;
                            // A tower on the hero's own team shows the defense sprite and a blue
                            // tower icon; any other team shows attack and red.
                            if (myTeam == targetTeam)
                            {
                                attackIcon.spriteName = "zd_physicaldefense";
                                icon = "towerBlue-";
                            }
                            else
                            {
                                attackIcon.spriteName = "zd_physicalattack";
                                icon = "towerRed-";
                            }
                            // The suffix is CreatureSubType minus 4. For example, subtype 7 on the
                            // hero's team gives "towerBlue-3".
                            icon += (target.m_Creature.m_CreatureProto.CreatureSubType - 5 + 1).ToString();
                            towerIcon.spriteName = icon;
                        }
                    }
                }
            }
        }
    }

    public override void OnClickItem()
    {
        GangCommanderForm.Instance.SelectTeam = this;
    }
}
