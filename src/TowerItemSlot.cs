/*
 * Marks one unit on a battlefield minimap, placing a tower, special creature or player from its
 * world x and z inside the scene bounds. Creatures also get an HP bar and a destroyed marker.
 * OnReset rebinds the slot to its TowerData and moves the attribute subscription from the old
 * creature to the new one. HP then follows attribute changes and unit-death events. In the
 * commander form's repair and team-order modes, CanSelect pulses valid targets with a scale tween.
 * OnClickItem checks the target again, sends the command and sets the mode back to none.
 */
using UnityEngine;

public class TowerItemSlot : ZalleVik.UIItemSlot
{
    public UISprite towerSpr;
    public UISlider towerHP;
    public GameObject isDestroyed;

    public TweenScale tweenScale;

    TowerData data;

    /// <summary>
    /// True while AttrChange is subscribed to the current creature. It prevents double subscription
    /// and tells OnReset and OnDestroy to unsubscribe.
    /// </summary>
    bool hasRegister = false;
    void Awake()
    {
        // This is subscribed once for the slot's lifetime, while the creature HP handler is tied
        // to the current data; OnDestroy removes both.
        MPEventManager.Instance.onMPEvent += OnMPEEventChange;

        hasRegister = false;
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Unsubscribes from the previous creature before data is replaced, since after that the
        // old creature can no longer be reached.
        if (hasRegister)
        {
            hasRegister = false;
            if (data != null && data.creatureController != null)
                data.creatureController.m_Creature.onAttrDataChanged -= AttrChange;
        }
        data = this.GetItemData<TowerData>();

        isDestroyed.SetActive(false);        
        CanSelect();

        // These defaults are restored on every reset because the branches below change the sprite
        // size, scale and HP bar visibility.
        towerSpr.transform.localScale = Vector3.one;
        towerSpr.width = 42;
        towerSpr.height = 42;
        towerHP.gameObject.SetActive(true);

        // A creature takes priority over a player. Data holding neither hides the slot, and null
        // data keeps the defaults.
        if (data != null)
        {
            if (data.creatureController != null)
            {
                uint hp = data.creatureController.m_Creature.HP;
                uint maxhp = data.creatureController.m_Creature.MaxHP;

                // The HP ratio is clamped to 0..1; e.g. 300 of 1200 gives 0.25. HP is unsigned, so
                // hp <= 0 means exactly 0.
                towerHP.value = Mathf.Clamp01((float)hp / (float)maxhp);

                if(hp<=0)
                {
                    isDestroyed.SetActive(true);
                }

                // The handler of the previous creature is removed at the start of OnReset, so
                // HP updates come from the creature currently shown.
                if (!hasRegister)
                {
                    hasRegister = true;
                    data.creatureController.m_Creature.onAttrDataChanged += AttrChange;
                }              
                SetItemPos(data.creatureController.transform.position.x, data.creatureController.transform.position.z);

                // Subtypes 5 to 12 map to sprites numbered 1 to 8 (subtype minus 4), blue for the
                // own side and red otherwise; e.g. own-side subtype 7 uses towerBlue-3.
                switch (data.creatureController.m_Creature.m_CreatureProto.CreatureSubType)    
                {
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                        if(data.bMine)
                        {
                            towerSpr.spriteName = "towerBlue-" + (data.creatureController.m_Creature.m_CreatureProto.CreatureSubType - 4);                          
                        }
                        else
                        {
                            towerSpr.spriteName = "towerRed-" + (data.creatureController.m_Creature.m_CreatureProto.CreatureSubType - 4);
                        }
                        break;
                    default:
                        break;
                }

                // Creature types 12 and 13 replace the subtype sprite with their own per-side
                // names.
                if(data.creatureController.m_Creature.m_CreatureProto.CreatureType == 12)
                {
                    towerSpr.spriteName = data.bMine ? "car1" : "car0";
                }
                else if (data.creatureController.m_Creature.m_CreatureProto.CreatureType == 13)
                {
                    towerSpr.spriteName = data.bMine ? "shujin1" : "shuijin0";
                }

            }
            else if (data.playerController != null) // 玩家
            {
                // The own leader uses lead1, and own team members use the teamPlayer sprite set to
                // 28 pixels before MakePixelPerfect runs. Own-side players have no HP bar. Enemy
                // players show lead0 with the bar left visible.
                SetItemPos(data.playerController.transform.position.x, data.playerController.transform.position.z);

                if (data.bMine)
                {
                    if(data.bIsLeader)
                    {
                        towerSpr.spriteName = "lead1";
                    }
                    else if(data.bmyTeam)
                    {
                        towerSpr.spriteName = "teamPlayer";
                        towerSpr.width = 28;
                        towerSpr.height = 28;
                    }
                 
                    towerSpr.MakePixelPerfect();
                    towerHP.gameObject.SetActive(false);
                }
                else
                {
                    towerSpr.spriteName = "lead0";
                }
                
                
                
            }
            else
                gameObject.SetActive(false);
        }     
    }

    /// <summary>
    /// Maps world x and z onto the parent texture. Each axis is centered on the bounds' midpoint
    /// and divided by its span, giving -0.5..0.5 inside the bounds, then scaled by 90% of the
    /// texture size. E.g. with bounds 0..200, x 150 gives 0.25, which on a 400-wide texture is 90
    /// pixels right of center. Nothing moves without scene bounds or a parent UITexture.
    /// </summary>
    void SetItemPos(float x,float z)
    {                   
        if (Hero.MyHero.m_SceneBound != null)
        {           
            float X = (x - (Hero.MyHero.m_SceneBound.minX + Hero.MyHero.m_SceneBound.maxX) / 2) / (Hero.MyHero.m_SceneBound.maxX - Hero.MyHero.m_SceneBound.minX);
            float Y = (z - (Hero.MyHero.m_SceneBound.minZ + Hero.MyHero.m_SceneBound.maxZ) / 2) / (Hero.MyHero.m_SceneBound.maxZ - Hero.MyHero.m_SceneBound.minZ);

            UITexture myGrid=transform.GetComponentInParent<UITexture>();
            if (myGrid != null)
            {
                gameObject.transform.localPosition = new Vector3(X * myGrid.width * 0.9f, Y * myGrid.height * 0.9f, 0);              
            }              
        }        
    }

    void OnDestroy()
    {
        MPEventManager.Instance.onMPEvent -= OnMPEEventChange;

        if (data != null && data.creatureController != null && hasRegister)
        {
            hasRegister = false;
            data.creatureController.m_Creature.onAttrDataChanged -= AttrChange;
        }
    }

    /// <summary>
    /// A UNIT_DEAD event for the shown creature empties the bar and shows the destroyed marker
    /// without waiting for an HP change. Events are ignored while the slot is inactive.
    /// </summary>
    void OnMPEEventChange(MPEventArgs args)
    {

        if (gameObject == null)
        {
            return;
        }
        if(gameObject.activeSelf == false)
        {
            return;
        }

        if (args.Type == MPETypes.UNIT_DEAD)
        {
            if (data != null)
            {
                if (data.creatureController != null)
                {
                    if (args.UID == data.creatureController.m_Creature.Guid)
                    {
                        towerHP.value = 0;
                        isDestroyed.SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Only HP and max HP changes update the bar, using the same ratio as OnReset. The handler is
    /// only subscribed to the creature of the current data.
    /// </summary>
    void AttrChange(uint attid)
    {
        if (gameObject == null)
        {
            return;
        }
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if (attid == (uint)OBJ_ATTR_KIND.OBJ_ATTR_MAX_HP || attid == (uint)OBJ_ATTR_KIND.OBJ_ATTR_HP)
        {
            uint hp = data.creatureController.m_Creature.HP;
            uint maxhp = data.creatureController.m_Creature.MaxHP;

            towerHP.value = Mathf.Clamp01((float)hp / (float)maxhp);

            if (hp <= 0)
            {
                isDestroyed.SetActive(true);
            }
            
        }

    }


     
    /// <summary>
    /// Stops and resets the pulse, then turns it back on only for a valid target in the commander's
    /// current mode. None never pulses. Repair needs an own-side tower of subtype 5 to 12 with HP
    /// above 0 and below max. Call-boss pulses every slot. Team order needs HP above 0, which
    /// excludes players because hp stays 0 without a creature.
    /// </summary>
    public void CanSelect()
    {
        
        tweenScale.enabled = false;
        towerSpr.transform.localScale=Vector3.one;

        uint hp=0;
        uint maxhp=0;

        int myGangLevel = Hero.MyHero.GetI32Value(12);
        if (data.creatureController != null)
        {
            hp = data.creatureController.m_Creature.HP;
            maxhp = data.creatureController.m_Creature.MaxHP;
        }
        

        if (GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeNone)
        {
            return;    
        }
        else if (GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeFixTower)
        {
            if (!data.bMine)
            {
                return;
            }         
            if (data.creatureController == null)
            {
                return;
            }

            if (data.creatureController.m_Creature.m_CreatureProto.CreatureSubType<5 || data.creatureController.m_Creature.m_CreatureProto.CreatureSubType > 12)
            {
                return;
            }

            if (hp >= maxhp)
            {
                return;
            }

            if (hp <= 0)
            {
                return;
            }
        }
        else if (GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeCallBoss)
        {
          
        }
        else if (GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeTeamOrder)
        {
            if (hp <= 0)
            {
                return;
            }
        }
        
        tweenScale.enabled = true;
    }

    /// <summary>
    /// Applies CanSelect's rules again with messages. Repair reports full HP with one message and a
    /// missing creature or zero HP with another, then sends the creature's low GUID. Team order
    /// also needs a selected team and sends that team's index with the target. Each sent command
    /// sets the mode back to none, and call-boss does nothing here.
    /// </summary>
    public override void OnClickItem()
    {
        base.OnClickItem();

        uint hp = 0;
        uint maxhp = 0;

        int myGangLevel = Hero.MyHero.GetI32Value(12);
        if (data.creatureController != null)
        {
            hp = data.creatureController.m_Creature.HP;
            maxhp = data.creatureController.m_Creature.MaxHP;
        }

        if (GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeNone)
        {
            return;
        }
        else if(GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeFixTower)
        {           
            if (!data.bMine)
            {
                return;
            }
            if (data.creatureController == null)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000879), true);
                return;
            }
            if (data.creatureController.m_Creature.m_CreatureProto.CreatureSubType < 5 || data.creatureController.m_Creature.m_CreatureProto.CreatureSubType > 12)
            {
                return;
            }

            if ( hp >= maxhp)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000878), true);
                return;
            }
            if (data.creatureController == null||hp<=0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000879), true);
                return;
            }

            Hero.MyHero.GameServerSession.m_cmderHandler.SendRepire( data.creatureController.m_Creature.GuidLow);            
            GangCommanderForm.Instance.OperationFlag = GangCommanderForm.OperationFlagType.TypeNone;
        } 
        else if (GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeCallBoss)
        {
           
        }
        else if (GangCommanderForm.Instance.OperationFlag == GangCommanderForm.OperationFlagType.TypeTeamOrder)
        {
            if (data.creatureController == null || hp <= 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000879), true);
                return;
            }

            if (GangCommanderForm.Instance.SelectTeam == null)
            {
                return;
            }

            Hero.MyHero.GameServerSession.m_cmderHandler.SendUpdateTeamTarget((uint)GangCommanderForm.Instance.SelectTeam.nIndex, data.creatureController.m_Creature.GuidLow);
            GangCommanderForm.Instance.OperationFlag = GangCommanderForm.OperationFlagType.TypeNone;
        }
    
       

    }
}
