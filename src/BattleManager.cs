using UnityEngine;

/// <summary>
/// Each state is one bit, so a unit can hold several at once; a new state needs an unused power of
/// two.
/// </summary>
public enum UNIT_STATE
{
    UNIT_STATE_DIED = 0x00000001,
    UNIT_STATE_MELEE_ATTACKING = 0x00000002,
    UNIT_STATE_CANNOT_MOVE = 0x00000004,                // A unit is rooted
    UNIT_STATE_ATTACK_PLAYER = 0x00000008,              // being in combat with player
    UNIT_STATE_CHANNELING = 0x00000010,                 // for player is cast spell
    UNIT_STATE_STUNNED = 0x00000020,
    UNIT_STATE_ROAMING = 0x00000040,                    // wandering around, unit is neither moving nor attacking
    UNIT_STATE_CHASE = 0x00000080,                      // unit is not far enough to start attacking, but in aggro radius
    UNIT_STATE_EVADE = 0x00000100,
    UNIT_STATE_HOME = 0x00000200,
    UNIT_STATE_IN_FLIGHT = 0x00000400,                  // player is flying or swimming
    UNIT_STATE_IN_FLIGHT_STATIC = 0x00000800,           // player has control over movement, even if not actually moving
    UNIT_STATE_FLEEING = 0x00001000,                    // unit is currently fearing
    UNIT_STATE_IN_FLIGHT_DYNAMIC = 0x00002000,          // player in the moment of taking off
    UNIT_STATE_SWIMMING = 0x00004000,                   // player in "swim" state
    UNIT_STATE_ON_TAXI = 0x00008000,                    // player is on taxi (for example on dragon)
    UNIT_STATE_ATTACK_PLAYERS = 0x00010000,             // only unit has UNIT_FLAG_ATTACKABLE, but not attack player yet
    UNIT_STATE_DECAYED = 0x00020000,
    UNIT_STATE_NOT_AT_ENEMY_SPAWN_POINT = 0x00040000,
    UNIT_STATE_FEIGN_DEATH = 0x00080000,                // State gets applied when killed, but not removed on respawn
    /// <summary>
    /// Mask of every state that blocks attacking, equal to 0x00081031; test with (state &amp;
    /// UNIT_STATE_CANNOT_ATTACK) != 0, because any one of these bits is enough.
    /// </summary>
    UNIT_STATE_CANNOT_ATTACK = (UNIT_STATE_DIED | UNIT_STATE_CHANNELING | UNIT_STATE_STUNNED | UNIT_STATE_FLEEING | UNIT_STATE_FEIGN_DEATH),
}

public enum EventType
{
    /// <summary>
    /// Tick kinds run from 0 to 8 and EVENT_TICK_MAX (9) counts them; quest events follow it, so a
    /// new tick kind belongs before EVENT_TICK_MAX.
    /// </summary>
    EVENT_TICK_50MS = 0,
    EVENT_TICK_500MS,
    EVENT_TICK_2500MS,
    EVENT_TICK_3000MS,
    EVENT_TICK_5000MS,
    EVENT_TICK_10000MS,
    EVENT_TICK_20000MS,
    EVENT_TICK_50000MS,
    EVENT_TICK_60000MS,
    EVENT_TICK_MAX,
    EVENT_QUEST_START,
    EVENT_QUEST_COMPLETE,
}

public enum SceneLoadingType
{
    INIT = 0,
    EXIT_GAME,
    LOGIN_ONLINE,
    NEW_PLAYER,
    RESTART_MAP,
    ENTER_GAME,
    REENTER_GAME,
    Travel_To_New_Map,
    APP_START,
    LOGIN_GAMECENTER,
}

public enum SceneState
{
    Active,
    Inactive
}

public enum FollowPetType
{
    FO_Mount,
    FO_PetAura,
}

/// <summary>
/// Callbacks for one connection channel: OnOpened gets a result and a parameter, and OnFailed gets
/// an error code.
/// </summary>
public interface IChannelStateListener
{
    void OnOpened(int result, System.Object parameter);
    void OnClosed();
    void OnFailed(int errCode);
    void OnHeartbeat();
}
