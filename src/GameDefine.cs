/*
 * Shared gang and game definitions. It declares title ranks, per-title permission masks built from
 * single-bit rights, member caps, invite kinds, download callbacks, and two 8-byte id structs that
 * lay typed parts over one ulong. IconOnion pairs a head-tip kind with a GameObject and keeps its
 * own active flag in step with that object's visibility.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public enum GANG_TITLE_TYPE
{
    TT_NONE = 0,               // 0
    TT_MASTER,                 // 1
    TT_SUBMASTER,              // 2

    TT_MEMBER,                 // 3
    TT_COUNT                   // 4
};

/// <summary>
/// Each mask ORs single TAT bits from the enum below. TA_MASTER comes to 0x41FF and TA_SUBMASTER to
/// 0x41BF; they differ only in the 0x40 TAT_GANGCOMBET bit. TA_MEMBER is 0x1 and AUTHO_DINE is
/// 0x100.
/// </summary>
public enum GANG_TITLE_AUTHORITY
{
    TA_MASTER=                  (int)(GANG_TITLE_AUTHORITY_TYPE.TAT_CHAT|GANG_TITLE_AUTHORITY_TYPE.TAT_INVITE | GANG_TITLE_AUTHORITY_TYPE.TAT_KICK|
                                GANG_TITLE_AUTHORITY_TYPE.TAT_CHANGETITLE|GANG_TITLE_AUTHORITY_TYPE.TAT_AUTO|GANG_TITLE_AUTHORITY_TYPE.TAT_NOTICE | GANG_TITLE_AUTHORITY_TYPE.TAT_GANGCOMBET|
                                GANG_TITLE_AUTHORITY_TYPE.TAT_LEVELUP | GANG_TITLE_AUTHORITY_TYPE.TAT_ACTIVITY |
                                GANG_TITLE_AUTHORITY_TYPE.TAT_GANGBAG),
    TA_SUBMASTER=               (int)(GANG_TITLE_AUTHORITY_TYPE.TAT_CHAT|GANG_TITLE_AUTHORITY_TYPE.TAT_INVITE | GANG_TITLE_AUTHORITY_TYPE.TAT_KICK|
                                GANG_TITLE_AUTHORITY_TYPE.TAT_CHANGETITLE|GANG_TITLE_AUTHORITY_TYPE.TAT_AUTO|GANG_TITLE_AUTHORITY_TYPE.TAT_NOTICE |
                                GANG_TITLE_AUTHORITY_TYPE.TAT_LEVELUP | GANG_TITLE_AUTHORITY_TYPE.TAT_ACTIVITY |
                                GANG_TITLE_AUTHORITY_TYPE.TAT_GANGBAG),
    TA_MEMBER=                  (int)GANG_TITLE_AUTHORITY_TYPE.TAT_CHAT,
    AUTHO_DINE=                 (int)GANG_TITLE_AUTHORITY_TYPE.TAT_ACTIVITY,
}

/// <summary>
/// Each right has its own bit, so a set of rights is an OR of these values and one right is tested
/// by masking with its value; TAT_NONE is the empty set.
/// </summary>
public enum GANG_TITLE_AUTHORITY_TYPE
{
    TAT_NONE                    = 0x0000,
    TAT_CHAT                    = 0x0001,           //chat
    TAT_INVITE                  = 0x0002,           //invite
    TAT_KICK                    = 0x0004,           //kick
    TAT_CHANGETITLE             = 0x0008,           //change title
    TAT_AUTO                    = 0x0010,           //auto conent
    TAT_NOTICE                  = 0x0020,           //notice
    TAT_GANGCOMBET              = 0x0040,           //combat
    TAT_LEVELUP                 = 0x0080,           //level up
    TAT_ACTIVITY                = 0x0100,           //activity
    TAT_BATTILE_COUNTRY         = 0x0200,           //country battle
    TAT_CHANGESUBTITLE          = 0x0400,
    TAT_GAUNTLET                = 0x0800,
    TAT_SPELL_LEVELUP           = 0x1000,
    TAT_ARROW_EQUIP             = 0x2000,
    TAT_GANGBAG                 = 0x4000,

};

public enum GANG_TITLE_MAX_NUM
{
   TN_MASTER_MAX_NUM = 1,
   TN_SUBMASTER_MAX_NUM = 3,
   TN_MEMBER_MAX_NUM = 400,
}

public enum Invite_Type
{
    Friend = 0,
    Gang,
    Near,
}

public delegate void HandleDownLoadFunc();
public delegate void HandleFinishDownload(WWW www);

public interface IRegisteredComponent
{
    System.Type GetRegisteredComponentBaseClassType();
}

/// <summary>
/// Explicit offsets place GHOSTTYPE in bytes 0–1, GSID in 2–3 and UID in 4–7, all sharing storage
/// with ghostGUID at offset 0, so writing the parts fills the ulong. On a little-endian machine,
/// GHOSTTYPE 1, GSID 2 and UID 3 read back as ghostGUID 0x0000000300020001.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 2)]
public struct GhostGUID
{
    public enum GHOST_TYPE
    {
        GHOST_TYPE_MAP = 0,
        GHOST_TYPE_PLAYER,
        GHOST_TYPE_TEAM,
        GHOST_TYPE_GANG,
    }

    [FieldOffset(0)]
    public ushort GHOSTTYPE;
    [FieldOffset(2)]
    public ushort GSID;
    [FieldOffset(4)]
    public uint UID;
    [FieldOffset(0)]
    public ulong ghostGUID;
}

/// <summary>
/// Same overlay as GhostGUID: SID sits in bytes 0–1, MAPID in 2–3 and UID in 4–7, and all three
/// read together as instanceGUID.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 2)]
public struct InstanceGUID
{
    [FieldOffset(0)]
    public ushort SID;
    [FieldOffset(2)]
    public ushort MAPID;
    [FieldOffset(4)]
    public uint UID;
    [FieldOffset(0)]
    public ulong instanceGUID;
}


public class IconOnion
{
    public HeadTipType type;
    public bool active;
    public GameObject texture;
    public IconOnion(HeadTipType t,bool a,GameObject g)
    {
        type = t;
        active = a;
        texture = g;
    }

    public void SetActive(bool bActive)
    {
        texture.SetActive(bActive);
        active = bActive;
    }

    /// <summary>
    /// Only an icon marked active is checked. Its world position is projected to screen and then to
    /// viewport coordinates, and it is hidden if either axis falls outside 0–1. For example, x 1.2
    /// hides it, while x 0.5 with y 0.3 leaves it shown.
    /// </summary>
    public void DestoryObserver()
    {
        if (active)
        {
            Vector3 realPos = Camera.main.WorldToScreenPoint(texture.transform.position);
            Vector3 pos = Camera.main.ScreenToViewportPoint(realPos);
            if (pos.x < 0 || pos.x > 1.0f || pos.y < 0 || pos.y > 1.0f)
            {
                active = false;
                texture.SetActive(false);
            }
        }
    }
};
