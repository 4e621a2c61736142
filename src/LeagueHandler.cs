/*
 * Drives the client's league screens over the game session. The constructor registers one reply
 * handler per league command in the session's _handles table. The Send methods build and send
 * request packets. Each handler parses its reply into this object's public fields, then raises an
 * MPEventManager event or opens a form or message box. Every handler clears or overwrites its data
 * in place, so readers should wait for the matching event. The hero is taken from the session
 * once, at construction, and can be replaced through MyHero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class LeagueHandler
{
	private Hero m_hero;
	private GameSession m_GameSession;

	public Hero MyHero
	{
		get { return m_hero; }
		set { m_hero = value; }
	}

	/// <summary>
	/// The d fields describe the defending side and the a fields the attacking side;
	/// HandleGangBattleInfoSimpleResp fills both from one packet.
	/// </summary>
	public short m_dkillCount;           //防守杀敌数
	public short m_dkillArrowCount;      //防守射树数
	public short m_akillCount;           //进攻杀敌数
	public short m_akillArrowCount;      //进攻射树数
	public UInt32 m_openTime;               //战斗开始时间
	public Single m_dBloodPro;               //防守的摧毁水晶百分比
	public Single m_aBloodPro;               //进攻的摧毁水晶百分比
	public UInt32 m_commander;              //联赛中的明日之子
	public UInt32 m_defenderChariotLeaderSize; //防守的战车数量
	/// <summary>
	/// Keyed by the first UInt32 of each pair read from the packet and valued by the second;
	/// cleared before each simple battle info reply is parsed.
	/// </summary>
	public Dictionary<UInt32, UInt32> m_defenderChariotLeader = new Dictionary<UInt32, uint>(); //防守的战车数据
	public UInt32 m_attackerChariotLeaderSize; //进攻的战车数量
	public Dictionary<UInt32, UInt32> m_attackerChariotLeader = new Dictionary<UInt32, uint>(); //进攻的战车数据

	//比赛结果
	public UInt32 m_Result;                    //比赛结果
	/// <summary>
	/// Index 0 and index 1 are filled in that order from the detailed battle info reply.
	/// </summary>
	public UInt32[] commanderId = new UInt32[2];         //联赛的明日之子

	/// <summary>
	/// Hold LeagueResult rows split by their color byte; a row of any other color is read but kept
	/// in neither list.
	/// </summary>
	public List<UIItemData> m_lstResultBlue = new List<UIItemData>();         //蓝色玩家列表
	public List<UIItemData> m_lstResultRed = new List<UIItemData>();          //红色玩家列表

	public LeagueHandler( GameSession gameSession )
	{
		m_GameSession = gameSession;
		m_hero = gameSession.MyHero;

		InitHandler();
	}
	/// <summary>
	/// Uses += on each slot, so it must run once per instance: a second call would attach every
	/// handler again, and each reply would then be parsed and announced twice.
	/// </summary>
	public void InitHandler()
    {
		m_GameSession._handles[(int)LegionCommand.LEAGUE_BATTLE_INFO_SIMPLE_RESP] += HandleGangBattleInfoSimpleResp;
		m_GameSession._handles[(int)LegionCommand.LEAGUE_BATTLE_INFO_RESP] += HandleGangBattleInfoResp;
		m_GameSession._handles [ (int)LegionCommand.LEAGUE_INFO_RESP ] += HandleLeagueInfoResp;
		m_GameSession._handles[(int)LegionCommand.LEAGUE_MATCH_LIST_RESP] += HandleLeagueMatchListResp;
		m_GameSession._handles[(int)LegionCommand.LEAGUE_RANK_LIST_RESP] += HandleLeagueRankListResp;
		m_GameSession._handles [ (int)LegionCommand.LEAGUE_RECORD_RESP ] += HandleLeagueRecordResp;
		m_GameSession._handles [ (int)LegionCommand.LEAGUE_PLAYER_LEAGUE_RECORD_RESP ] += HandlePlayerLeagueRecordResp;
		m_GameSession._handles[(int)LegionCommand.LEAGUE_ENTER_MATCH_RESP] += HandleEnterLeague;

    }
	
	//收到帮派战简要资料
	public void HandleGangBattleInfoSimpleResp( NetPacket recvPacket )
	{
		//读取数据
		m_defenderChariotLeader.Clear();
		m_attackerChariotLeader.Clear();

		// The read order is the wire layout: three defender values, three attacker values, then
		// the open time. Changing it would shift every later field.
		recvPacket.Read( out m_dkillCount );		//读取杀敌数
		recvPacket.Read( out m_dkillArrowCount );	//读取射树数
		recvPacket.Read( out m_dBloodPro );			//读取摧毁百分比
		recvPacket.Read( out m_akillCount );		//读取杀敌数
		recvPacket.Read( out m_akillArrowCount );	//读取射树数
		recvPacket.Read( out m_aBloodPro );			//读取摧毁百分比
		recvPacket.Read( out m_openTime );

		//读取防守的战车
		recvPacket.Read( out m_defenderChariotLeaderSize );
		for ( UInt32 i = 0; i < m_defenderChariotLeaderSize; i++ )
		{
			UInt32 temp;
			recvPacket.Read( out temp );
			UInt32 temp1;
			recvPacket.Read( out temp1 );

			// Dictionary.Add throws if the same key appears twice in one reply, so a reply with a
			// repeated key stops parsing part way through.
			m_defenderChariotLeader.Add( temp,temp1);
		}
		//读取进攻的战车
		recvPacket.Read( out m_attackerChariotLeaderSize );
		for ( UInt32 i = 0; i < m_attackerChariotLeaderSize; i++ )
		{
			UInt32 temp;
			recvPacket.Read( out temp );
			UInt32 temp1;
			recvPacket.Read( out temp1 );
			m_attackerChariotLeader.Add( temp, temp1 );
		}

		recvPacket.Read( out m_commander );		//联赛之子

		
		MPEventManager.Instance.AddNewEvent(MPETypes.LEAGUE_SIMPLE_BATTLEINFO);
	}


	//收到帮派战详细资料
	public void HandleGangBattleInfoResp( NetPacket recvPacket )
	{
		m_lstResultBlue.Clear();
		m_lstResultRed.Clear();

		recvPacket.Read( out m_Result );
		recvPacket.Read( out commanderId[0] );
		recvPacket.Read( out commanderId[1] );


		UInt32 nCount;
		recvPacket.Read( out nCount );
		
		for ( int i = 0; i < (long) nCount; ++i)
		{
			LeagueResult result = new LeagueResult();
			// PacketTo must run for every row, including rows dropped below, to keep the read
			// position on the next row.
			result.PacketTo(recvPacket);

			if (result.color == (byte) LeagueColor.LEAGUE_COLOR_BLUE)
			{
				m_lstResultBlue.Add(result);
			}
			else if (result.color == (byte) LeagueColor.LEAGUE_COLOR_RED)
			{
				m_lstResultRed.Add(result);
			}
		}

        // The result form is opened directly rather than through an event, and it finds the two
        // lists already filled.
        MainUILayer.Instance.PushForm("LegionLeagueResultView");
    }

	/// <summary>
	/// 修改战车车长请求
	/// </summary>
	/// <param name="leader"></param>
	public void SendLeagueChangeLeader( UInt32 leader )
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)LegionCommand.LEAGUE_CHANGE_LEADER_REQ);
		// Every request here reserves 256 bytes before writing; the bodies written are at most two
		// UInt32 values.
		packet.InitMemory(256);

		packet.Write(leader);

		m_GameSession.SendPacket(packet);
	}

	/// <summary>
	/// 请求联赛比赛结果列表
	/// </summary>
	/// <param name="gradeId"></param>
	public void SendLeagueMatchList( UInt32 gradeId )
	{
		NetPacket packet = NetPacket.CreateNetPacket( (int)LegionCommand.LEAGUE_MATCH_LIST_REQ );
		packet.InitMemory( 256 );

		packet.Write( gradeId );

		m_GameSession.SendPacket( packet );
	}


	/// <summary>
	/// 请求联赛成就排名
	/// </summary>
	public void SendLeagueRankList()
	{
		NetPacket packet = NetPacket.CreateNetPacket( (int)LegionCommand.LEAGUE_RANK_LIST_REQ );
		packet.InitMemory( 256 );

		m_GameSession.SendPacket( packet );
	}
	/// 请求联赛信息
	/// </summary>
	public void SendLeagueInfo()
	{
		NetPacket packet = NetPacket.CreateNetPacket( (int)LegionCommand.LEAGUE_INFO_REQ );
		packet.InitMemory( 256 );

		m_GameSession.SendPacket( packet );
	}

	/// <summary>
	/// 请求帮派战记录
	/// </summary>
	public void SendLeagueRecord()
	{
		NetPacket packet = NetPacket.CreateNetPacket( (int)LegionCommand.LEAGUE_RECORD_REQ );
		packet.InitMemory( 256 );

		m_GameSession.SendPacket( packet );
	}

	public void HandleLeagueRecordResp( NetPacket recvPacket )
	{
		// The record object is reused and refilled in place, so any holder of gangMatchRecord sees
		// the new values.
		gangMatchRecord.PacketTo( recvPacket );
		MPEventManager.Instance.AddNewEvent(MPETypes.LEAGUE_GANG_MATCH_INFO);
	}

	public void SendPlayerLeagueRecord()
	{
		NetPacket packet = NetPacket.CreateNetPacket( (int)LegionCommand.LEAGUE_PLAYER_LEAGUE_RECORD_REQ );
		packet.InitMemory( 256 );
		m_GameSession.SendPacket( packet );
	}

	public void HandlePlayerLeagueRecordResp( NetPacket recvPacket )
	{
		playerMatchRecord.PacketTo( recvPacket );
		MPEventManager.Instance.AddNewEvent(MPETypes.LEAGUE_PLAYER_MATCH_INFO);
	}

	public void HandleLeagueInfoResp( NetPacket recvPacket )
	{
		UInt32 result;
		recvPacket.Read( out result );
		// On success the full LeagueInfo follows. When not enrolled, only the rank index follows
		// and the rest of the new LeagueInfo keeps its defaults. For any other result the previous
		// leagueInfo stays, and the event still fires.
		if (result == (uint)LegionCommand.LEAGUE_OPERATE_SUCCESS )
		{
			leagueInfo = new LeagueInfo();
			leagueInfo.PacketTo( recvPacket );
		}
		else if( result == (uint)LegionCommand.LEAGUE_NOT_ENROLL )
		{
			leagueInfo = new LeagueInfo();
			recvPacket.Read( out leagueInfo._rankIdx );
		}
		MPEventManager.Instance.AddNewEvent( MPETypes.LEAGUE_INFO );
	}

	public void HandleLeagueRankListResp( NetPacket recvPacket )
	{
		UInt32 size;
		recvPacket.Read( out size );
		rankList.Clear();
		for ( UInt32 i = 0; i < size; i++ )
		{
			LeagueRank tmpRank = new LeagueRank();
			tmpRank.PacketTo( recvPacket );
			// Rows are paged eight per key by integer division: with size 20, indexes 0 to 7 go
			// under key 0, 8 to 15 under key 1, and 16 to 19 under key 2.
			if ( !rankList.ContainsKey( i/8u ) )
			{
				rankList.Add( i/8u, new List<LeagueRank>() );
			}

			rankList[ i/8u ].Add( tmpRank );
		}
		MPEventManager.Instance.AddNewEvent( MPETypes.LEAGUE_RANKING_LIST );
	}

	public void HandleLeagueMatchListResp( NetPacket recvPacket )
	{
		UInt32 result;
		recvPacket.Read( out result );
		// Cleared before the result check, so a failed reply leaves an empty list rather than the
		// previous one.
		matchList.Clear();
		if ( result == (uint)LegionCommand.LEAGUE_OPERATE_SUCCESS )
		{
			UInt32 totalLen;
			recvPacket.Read( out totalLen );
			for (int i = 0; i < totalLen; i++)
			{
				UInt32 gradeId;
				// Matches from every grade are appended to the one flat matchList, so grade
				// boundaries are not kept.
				recvPacket.Read( out gradeId );	
				UInt32 itemLen;
				recvPacket.Read( out itemLen );
				for ( int j = 0; j < itemLen; j++ )
				{
					LeagueMatchResult match = new LeagueMatchResult();
					match.PacketTo( recvPacket );
					matchList.Add( match );
				}
			}
			
		}
		MPEventManager.Instance.AddNewEvent( MPETypes.LEAGUE_MATCH_LIST );
	}

	public void SendEnterLeague( UInt32 isMajor, UInt32 matchId ) 
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)LegionCommand.LEAGUE_ENTER_MATCH_REQ);
		packet.InitMemory(256);

		packet.Write(isMajor);
		packet.Write(matchId);

		m_GameSession.SendPacket(packet);
	}

	private void HandleEnterLeague( NetPacket packet )
	{
		UInt32 eventType;
		packet.Read(out eventType);
		// Only the match end and forbidden event types show a message; any other type is read and
		// ignored.
		if ( eventType == (byte)LEAGUE_BATTLE_REQUEST_EVENT_TYPE.LEAGUE_BATTLE_REQUST_EVENT_MATCH_END )
		{
			HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 500000237 ), true );
		}
		else if ( eventType == (byte)LEAGUE_BATTLE_REQUEST_EVENT_TYPE.LEAGUE_BATTLE_REQUST_EVENT_MATCH_FORBIDDEN )
		{
			HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 500000238 ), true );
		}
	}

	public void SendGiveCristal()
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)LegionCommand.LEAGUE_GIVE_CRYSTAL_REQ );
		packet.InitMemory(256);

		m_GameSession.SendPacket(packet);
	}

	/// <summary>
	/// These fields are declared after the methods but are initialized before the constructor body
	/// runs, so the handlers can use them at once.
	/// </summary>
	public LeagueMatchRecord		gangMatchRecord = new LeagueMatchRecord(); //帮派战记录
	public PlayerLeagueRecord		playerMatchRecord = new PlayerLeagueRecord(); //玩家联赛记录
	public LeagueInfo				leagueInfo = new LeagueInfo();
	public Dictionary<UInt32, List<LeagueRank>> rankList = new Dictionary<uint, List<LeagueRank>>();
	public List<LeagueMatchResult>	matchList = new List<LeagueMatchResult>();
}
