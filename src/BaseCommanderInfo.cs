/*
 * Parses a team battle summary. A leading camp id comes first, and only when it is 0 do player
 * count, minor crystal, boss point and a count-prefixed list of BattleTeam records follow. Each
 * team reads its target and a count-prefixed list of TeamMember records (guid, name, class, fight,
 * level). The three nested PacketTo methods each read their own record in wire order.
 */
using System.Collections.Generic;


public class BaseCommanderInfo
{
    public enum TeamDef
    {
        TeamIdNull = -1 ,  
        TeamMemCount = 4 , 
        TeamCount = 5 , 

        Boss_Pos_TOP = 1 , 
        Boss_Pos_Mid = 2 , 
        Boss_Pos_Bot = 3 , 
    }
    
    public class BattleTeam : ZalleVik.UIItemData
    {
        public List<TeamMember> _members;
        public uint _target;

        public void PacketTo(NetPacket recvPacket)
        {
            recvPacket.Read(out _target);

            uint memberCnt;
            recvPacket.Read(out memberCnt);

            _members = new List<TeamMember>();

            for (uint i = 0; i < memberCnt ; ++i)
            {
                TeamMember teamMember = new TeamMember();
                teamMember.PacketTo(recvPacket);
                _members.Add(teamMember);
            }
        }
    }

    public uint _playerCount;
    public uint _minorCrystal ; 
    public List<BattleTeam> _teams = new List<BattleTeam>();
	public uint _bossPoint;        //踢馆战中Boss的速气点
	 public class TeamMember :  ZalleVik.UIItemData
    {
        public uint _guid;
        public string _name;
        public uint _class;
        public uint _fight;
        public uint _level;

        public void PacketTo(NetPacket packet)
        {
            packet.Read(out _guid);
            packet.Read(out _name);
            packet.Read(out _class);
            packet.Read(out _fight);
            packet.Read(out _level);
        }
    }

    public virtual void PacketTo(NetPacket packet)
    {
        // Cleared before the camp id is read, so a nonzero camp id leaves _teams empty while the
        // scalar fields keep their earlier values.
        _teams.Clear();

        int CamId = 0;
        packet.Read(out CamId);
        if (CamId == 0)
        {
            packet.Read(out _playerCount);

            packet.Read(out _minorCrystal);

			packet.Read(out _bossPoint);

            uint teamCount;
            packet.Read(out teamCount);
            for (uint i = 0; i < teamCount; ++i)
            {
                BattleTeam team = new BattleTeam();
                team.PacketTo(packet);

                _teams.Add(team);
            }           
        }
    }
}
