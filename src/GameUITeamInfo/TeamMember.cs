using ZalleVik;

namespace GameUITeamInfo
{
    // One member of the player's team as the team panels show it.
    public class TeamMember : UIItemData
    {
        public ulong guid;
        public string Name;
        public uint level;
        public uint cls;
        public bool IsLeader;
        public bool IsOnline;
        public bool isRobot;
        public uint weapon;
        public uint weaponEffectId;
    }
}
