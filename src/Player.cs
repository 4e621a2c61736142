/*
 * Networked player unit that adds name, title, stance, gang and team data read from the creation
 * packet, plus an optional route. Changes reach listeners as MPEventManager events: the gang name
 * setter and ChangeTitleId raise events, and Class writes to the inherited attribute table and
 * broadcasts the change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Player : Unit 
{
    public string m_title  ;
    public uint m_currtitle;
    //站立姿势
    private uint standState;
    //护身符
    public uint m_EquipTalisman = 0;

    public byte m_gangIcon;
    public uint m_gangId;
    public GlobalGangId m_globalGangId = new GlobalGangId();
    public bool m_isInTeam = false;
    /// <summary>
    /// 帮派名
    /// </summary>
    private string m_gangName;
    /// <summary>
    /// Assigning through the property raises PLAYER_UPDATE_GANG_NAME with this player's Guid;
    /// ReadFromCreatePacket writes the field directly and raises no gang event.
    /// </summary>
    public string GangName
    {
        get { return m_gangName; }
        set
        {
            m_gangName = value;
            MPEventManager.Instance.AddNewEvent(MPETypes.PLAYER_UPDATE_GANG_NAME, Guid);
        }
    }
    
    /// <summary>
    /// 职业类别
    /// </summary>
    public PlayerClass Class
    {
        // No separate field: the class lives in the inherited attribute table under
        // eAttrField_PLAYER_CLASS, and the setter broadcasts after writing.
        get { return (PlayerClass)GetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS); }
        set 
        { 
            SetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS, (int)value); 
            BoardCastAttrDataChanged((uint)HeroField.eAttrField_PLAYER_CLASS, false); 
        }
    }

    public List<Vector3> m_movePath = new List<Vector3>();//巡路 针对血条头量信息

    public uint moveTime;

    public Player()
        : base(ObjectDef.OBJECT_TYPE.TYPE_PLAYER)
    {

    }

    /// <summary>
    /// Fields must be read in exactly this order after the base data. The route is a flag followed
    /// by a byte count, so at most 255 points are appended to m_movePath.
    /// </summary>
    public override void ReadFromCreatePacket(NetPacket recvPacket)
    {
        base.ReadFromCreatePacket(recvPacket);
        recvPacket.Read(out m_Name);
        recvPacket.Read(out m_title);
        recvPacket.Read(out standState);
        recvPacket.Read(out m_currtitle);
        recvPacket.Read(out m_gangId);
        recvPacket.Read(out m_gangName);
        recvPacket.Read(out m_gangIcon);
        recvPacket.Read(out m_globalGangId._gsId);
        recvPacket.Read(out m_globalGangId._gangId);
        recvPacket.Read(out m_isInTeam);
        bool hasRoute;
        recvPacket.Read(out hasRoute);
        if(hasRoute == true)
        {
            byte RouteNum;
            Vector3 point;
            recvPacket.Read(out RouteNum);
            for(byte i = 0; i < RouteNum; i++)
            {
                recvPacket.Read(out point);
                m_movePath.Add(point);
            }
        }
        
        MPEventManager.Instance.AddNewEvent(MPETypes.CHANGE_HEAD_SHOW);
    }

    public void ChangeTitleId(uint id)
    {
        m_currtitle = id;
        MPEventManager.Instance.AddNewEvent(MPETypes.PLAYER_TITLE_SET);
        MPEventManager.Instance.AddNewEvent(MPETypes.CHANGE_HEAD_SHOW);//头像着装更新  换装备 佩饰 时装
    }

    /// <summary>
    /// Tests class bit flags. Any of the PC_FX, PC_MY, PC_XD, PC_BD, PC_SL, PC_YH, PC_XY or PC_JZ
    /// bits gives true, and everything else gives false. The true groups are checked first, so a
    /// value with both PC_SL and PC_LH bits returns true.
    /// </summary>
    public static bool GetSex(uint theclass)
    {
        if((theclass & (uint)PlayerClass.PC_FX) > 0
            || (theclass & (uint)PlayerClass.PC_MY) > 0
            || (theclass & (uint)PlayerClass.PC_XD) > 0
            || (theclass & (uint)PlayerClass.PC_BD) > 0 )
        {
            return true;
        }
        else if((theclass & (uint)PlayerClass.PC_SL) > 0
            || (theclass & (uint)PlayerClass.PC_YH) > 0
            || (theclass & (uint)PlayerClass.PC_XY) > 0
            || (theclass & (uint)PlayerClass.PC_JZ) > 0
            )
        {
            return true;
        }
        else if((theclass & (uint)PlayerClass.PC_LH) > 0
            || (theclass & (uint)PlayerClass.PC_DX) > 0
            || (theclass & (uint)PlayerClass.PC_WE) > 0
            || (theclass & (uint)PlayerClass.PC_YT) > 0
            )
        {
            return false;
        }
        else
        {
            return false;
        }
    }
}
