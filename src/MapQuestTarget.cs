/*
 * Pairs a quest target kind (kill, switch or trigger) with one uint parameter.
 */
using UnityEngine;

public class MapQuestTarget
{
    public enum QUEST_TARGET
    {
        KILL_CREATURE = 1,
        OPEN_SWITCH   = 2,
        OPEN_TRIGGER  = 3
    };
    public QUEST_TARGET questtargetType;
    public uint param;
}
