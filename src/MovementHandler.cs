/*
 * Sends the local hero's movement to the server and applies server movement updates to remote
 * players, NPCs, the team-follow target and object visibility. The constructor registers every
 * handler; the by-position, path begin, path end and turn notifications all reach
 * HandlePlayerMovementByPos, which branches on the packet opcode. HandleTeamFollowPos decodes
 * wrapped copies of the same client request opcodes for the followed player. Object position
 * updates go through ProcessMoveInfo, which is public so other code can apply a MoveInfo the same
 * way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovementHandler
{
	GameSession m_GameSession;
	Hero m_hero;

	/// <summary>
	/// Reads the session's hero once here, so later hero changes reach this class only through the
	/// MyHero setter.
	/// </summary>
	public MovementHandler(GameSession gameSession)
	{
		m_GameSession = gameSession;
		m_hero = m_GameSession.MyHero;

		InitHandler();
	}

	#region Property
	public Hero MyHero
	{
		get { return m_hero; }
		set { m_hero = value; }
	}
	#endregion
	
	#region API
	protected void InitHandler()
	{
		// Four player opcodes share HandlePlayerMovementByPos, which reads the opcode back to pick
		// the layout.
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_OBJECT_UPDATE_POSITION] += HandleObjectUpdatePosition;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_NPC_UPDATE_POSITION] += HandleNpcUpdatePosition;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_OBJECT_HIDE] += HandleObjectHide;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_POS_NOTIFY] += HandlePlayerMovementByPos;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_PATH_BEGIN_NOTIFY] += HandlePlayerMovementByPos;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_PATH_END_NOTIFY] += HandlePlayerMovementByPos;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_PLAYER_TURN_NOTIFY] += HandlePlayerMovementByPos;
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_NAV_ICON_TARGET] += HandleNavIconTarget;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_TEAM_FOLLOW_MAP] += HandleTeamFollowMap;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_TEAM_FOLLOW_POS] += HandleTeamFollowPos;
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_TEAM_FOLLOW_NOCHECK] += HandleTeamFollowNoCheck;
	}
	
	public void SendPlayerMovementByPos(float speed, float[] moveData)
	{
		// Without map info nothing is sent, because the packet ends with the map id.
		if (Hero.MyHero.mapInfo == null)
		{
			return;
		}

		NetPacket send_packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_PLAYER_MOVE_BY_POS_REQUEST);
		send_packet.InitMemory(256);
		// The leading flag is true for any nonzero speed, so speed 0 sends false ahead of the
		// transform.
		send_packet.Write(!(speed == 0));
		NetworkTransform nt = NetworkTransform.FromTransform(speed, moveData);
		nt.ToNetPacket(send_packet);
		send_packet.Write(Hero.MyHero.mapInfo.id);
		m_GameSession.SendPacket(send_packet);
	}

	public void SendPlayerMovementByPathStart(Vector3 startPos, List<Vector3> pathLists)
	{
		NetPacket send_packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_PLAYER_MOVE_BY_PATH_BEGIN_REQUEST);
		send_packet.Write(startPos);
		// The point count is cast to one byte and written ahead of the points, followed by the map
		// id.
		send_packet.Write((byte)pathLists.Count);
		for (int i = 0; i < pathLists.Count; ++i)
		{
			send_packet.Write(pathLists[i]);
		}
		send_packet.Write(Hero.MyHero.mapInfo.id);
		m_GameSession.SendPacket(send_packet);
	}

	public void SendPlayerMovementByPathEnd(Vector3 endPos, float o)
	{
		NetPacket send_packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_PLAYER_MOVE_BY_PATH_END_REQUEST);
		send_packet.Write(endPos);
		send_packet.Write(o);
		send_packet.Write(Hero.MyHero.mapInfo.id);
		m_GameSession.SendPacket(send_packet);
	}

	public void SendPlayerTurn()
	{
		NetPacket send_packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_PLAYER_TURN_REQUEST);
		// Only the yaw in degrees is sent; the turn notification rebuilds a rotation about the up
		// axis from one float.
		send_packet.Write(MyHero.Controller.transform.localEulerAngles.y);
		m_GameSession.SendPacket(send_packet);
	}
	
	#endregion

	void HandleTeamFollowMap(NetPacket recvPacket)
	{
		// Ignored when the hero has no controller or no follow component.
		if (MyHero.Controller == null || MyHero.Controller.m_TeamFollowTargetComponent == null)
		{
			return;
		}
		TeamFollowTargetComponent target = MyHero.Controller.m_TeamFollowTargetComponent;

		// The map guid is wrapped in a fresh InstanceGUID before it is stored as the follow
		// target's last map.
		InstanceGUID lastMap = new InstanceGUID();
		recvPacket.Read(out lastMap.instanceGUID);
		target.LastTargetMap = lastMap;
	}

	void HandleTeamFollowPos(NetPacket recvPacket)
	{
		if (MyHero.Controller == null || MyHero.Controller.m_TeamFollowTargetComponent == null)
		{
			return;
		}
		// The server wraps a packet from the followed player, and its opcode chooses the layout.
		// The three request layouts each start with a uint that is read past before the fields,
		// and every case records the hero's own instance as the target's map. Opcodes not listed
		// are ignored.
		NetPacket innerPacket;
		recvPacket.Read(out innerPacket);
		TeamFollowTargetComponent target = MyHero.Controller.m_TeamFollowTargetComponent;
		switch (innerPacket.OpCode)
		{
			case GameDefine_Globals.PACKET_CG_PLAYER_MOVE_BY_PATH_BEGIN_REQUEST:
				{
					byte i = 0;
					uint a;
					Vector3 pos;
					innerPacket.Read(out a);
					innerPacket.Read(out pos);
					innerPacket.Read(out i);
					target.LastTargetMap = MyHero.InstanceID;
					// The target is stopped at the start position before the path is read, then
					// given the whole path with the speed that trails the map id.
					target.StopMovePath(pos);
					List<Vector3> pathList = new List<Vector3>();
					for (int j = 0; j < i; ++j)
					{
						innerPacket.Read(out pos);
						pathList.Add(pos);
					}
					float speed;
					uint mapGuid;
					innerPacket.Read(out mapGuid);
					innerPacket.Read(out speed);
					target.SetMovePath(pathList, speed);
				}
				break;
			case GameDefine_Globals.PACKET_CG_PLAYER_MOVE_BY_PATH_END_REQUEST:
				{
					uint a;
					innerPacket.Read(out a);
					Vector3 pos;
					innerPacket.Read(out pos);
					target.LastTargetMap = MyHero.InstanceID;
					target.StopMovePath(pos);
				}
				break;
			case GameDefine_Globals.PACKET_CG_PLAYER_MOVE_BY_POS_REQUEST:
				{
					uint a;
					innerPacket.Read(out a);
					bool b;
					innerPacket.Read(out b);
					NetworkTransform nt = new NetworkTransform();
					nt.FromNetPacket(innerPacket);
					target.LastTargetMap = MyHero.InstanceID;
					Vector3 pos = nt.Position;
					target.StopMovePath(pos);
				}
				break;
			case GameDefine_Globals.PACKET_GC_OBJECT_UPDATE_POSITION:
				{
					MoveInfo moveInfo = new MoveInfo();
					moveInfo.PacketToStruct(innerPacket);
					target.LastTargetMap = MyHero.InstanceID;
					target.StopMovePath(moveInfo.position);
					target.SetMovePath(moveInfo._movePath, moveInfo.speed);
				}
				break;
            case GameDefine_Globals.PACKET_CG_PLAYER_SPEEDCHANGE_REQUEST:
                {
                    // The speed change layout has no leading uint; the speed is the first field.
                    float speed = 0;
                    innerPacket.Read(out speed);
                    target.SetSpeed(speed);
                }
                break;
		}
	}

	void HandleTeamFollowNoCheck(NetPacket recvPacket)
	{
		if (Hero.MyHero.Controller != null)
		{
			// Sets the hero's AI controller pause time to 10; the packet body is not read.
			Hero.MyHero.Controller.m_PlayerAIController.m_PauseTime = 10;
		}
	}

	void HandlePlayerMovementByPos(NetPacket recvPacket)
	{
		ushort packetOpCode = recvPacket.OpCode;
		UInt32 playerGuid;
		recvPacket.Read(out playerGuid);
		// The 32-bit guid is combined with the remote player flag, so only remote players are
		// looked up; packets for unknown objects are dropped before the rest of the body is read.
		LocatableController gameObject = AppGame.Instance.GetGameObject(ObjectDef.MAKE_GUID(UnitController.OBJECT_FLAG_PLAYER_REMOTE, playerGuid));
		if (gameObject == null) return;

		if (packetOpCode == GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_POS_NOTIFY)
		{
			bool stopTag;
			recvPacket.Read(out stopTag);
			NetworkTransform nt = new NetworkTransform();
			nt.FromNetPacket(recvPacket);
			PlayerController pc = gameObject as PlayerController;
			// An unfinished path move is interrupted before prediction takes over from the new
			// transform.
			if (!pc.m_PathMoveComponent.IsMoveToTargetFinished)
			{
				pc.m_PathMoveComponent.InterruptPathMove(true);
			}
			pc.RemotePlayer.PredictMove(nt, stopTag);
		}
        else if (packetOpCode == GameDefine_Globals.PACKET_GC_PLAYER_TURN_NOTIFY)
        {
            float eulerY;
            recvPacket.Read(out eulerY);
            // The yaw in degrees becomes a rotation about the world up axis.
            Quaternion rotation = Quaternion.AngleAxis(eulerY, Vector3.up);
            UnitController pc = gameObject as UnitController;
			pc.SetDirection(rotation, true);
        }
		else if (packetOpCode == GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_PATH_BEGIN_NOTIFY)
		{
			Vector3 pos;
			byte pathLen = 0;
			uint mapid = 0;
			recvPacket.Read(out pos);
			recvPacket.Read(out pathLen);
			PlayerController pc = gameObject as PlayerController;
			RemotePlayerComponent remotePlayer = gameObject.gameObject.GetComponent<RemotePlayerComponent>();
			// Movement stops before the path is read. The position snaps to the start only when
			// the squared distance exceeds 1: 1.5 units away gives 2.25 and snaps, while 0.8 gives
			// 0.64 and does not.
			remotePlayer.StopMove(false);
			 
			// 距离较远时直接lock
			if ((pc.PositionReal - pos).sqrMagnitude > 1f)
				pc.PositionReal = pos;

			List<Vector3> pathList = new List<Vector3>();
			for (int i = 0; i < pathLen; ++i)
			{
				recvPacket.Read(out pos);
				pathList.Add(pos);
			}
			recvPacket.Read(out mapid);
			// An empty path stops the player outright; otherwise the path is passed to MovePath
			// with 0 and OnFinishedMove.
			if (pathList.Count == 0)
			{
				remotePlayer.StopMove(true);
			}
			else
			{
				pc.MovePath(pathList, 0, pc.OnFinishedMove);
			}
		}
		else if (packetOpCode == GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_PATH_END_NOTIFY)
		{
			RemotePlayerComponent remotePlayer = gameObject.gameObject.GetComponent<RemotePlayerComponent>();
			Vector3 pos;
			recvPacket.Read(out pos);

			PlayerController pc = gameObject.gameObject.GetComponent<PlayerController>();
			pc.PositionReal = pos;
			// The path move is marked finished before the remote component is stopped.
			pc.m_PathMoveComponent.IsMoveToTargetFinished = true;
			remotePlayer.StopMove(true);
		}
	}

	public void ProcessMoveInfo(MoveInfo moveInfo, bool enterState = true)
	{
		// Looks up the object by the full guid in the move info and ignores unknown guids and
		// non-unit objects. Once past these checks the position is set first, and then the unit
		// either follows the path or is marked finished.
		LocatableController gameObject = AppGame.Instance.GetGameObject(moveInfo.playerGuid);
		if (gameObject == null)
			return;

		UnitController gameobject = gameObject as UnitController;
		if (gameobject == null)
			return;

		gameobject.SetPositionByPos(moveInfo.position);

		if (moveInfo._movePath.Count != 0)
		{
			gameobject.MoveByMoveInfo(moveInfo, gameobject.OnFinishedMove);
		}
		else
		{
			gameobject.m_PathMoveComponent.IsMoveToTargetFinished = true;
			// Idle is entered only when an animation component exists, the unit is not casting,
			// enterState is true and the current state is not SPELL_GO.
			if (gameobject.m_AnimationComponent != null && !gameobject.IsCastingSpell(true) && enterState && gameobject.m_AnimationComponent.GetCurState() != STATE_ID.ACTION_STATE_SPELL_GO)
			{
                gameobject.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
			}
		}
	}

	void HandleObjectHide(NetPacket recvPacket)
	{
		UInt64 objectGuid;
		bool showTag;

		// The guid is read before the show flag; both branches pass true for the other two
		// ShowSelf arguments.
		recvPacket.Read(out objectGuid);
		recvPacket.Read(out showTag);

		LocatableController gameObject = AppGame.Instance.GetGameObject(objectGuid);
		if (gameObject == null) return;

		UnitController controller = gameObject as UnitController;
		if (controller != null)
		{
			if (showTag)
				controller.ShowSelf(true, true, true);
			else
				controller.ShowSelf(false, true, true);
		}
	}

	// Npc transform
	void HandleNpcUpdatePosition(NetPacket recvPacket)
	{
		MoveInfo moveInfo = new MoveInfo();
		moveInfo.PacketToStruct(recvPacket);
		LocatableController gameObject = AppGame.Instance.GetGameObject(moveInfo.playerGuid);
		if (gameObject == null) return;

		// Casts straight down from 300 units above the reported position against RoadLayer only
		// and places the NPC on the hit point; with no hit the NPC keeps its current position. The
		// path and speed in the move info are not applied.
		int layermask = 1 << LayerMask.NameToLayer("RoadLayer");
		RaycastHit hit;
		if (Physics.Raycast(moveInfo.position + new Vector3(0f, 300f, 0f), new Vector3(0, -300f, 0f), out hit, Mathf.Infinity, layermask))
		{
			gameObject.transform.position = hit.point;
		}

		return;
	}

	void HandleObjectUpdatePosition(NetPacket recvPacket)
	{
		MoveInfo moveInfo = new MoveInfo();
		moveInfo.PacketToStruct(recvPacket);

        // Uses the default enterState of true, so a unit with no path can return to idle.
        ProcessMoveInfo(moveInfo);
	}

	void HandleNavIconTarget(NetPacket recvPacket)
	{
		int navType = 0;
		float lifeTime = 0.0f;


		recvPacket.Read(out navType);
		recvPacket.Read(out lifeTime);

		// The type and lifetime are read in that order and passed on with -1 as the third
		// argument.
		MyHero.Controller.ShowNavIconTarget(navType,lifeTime,-1);
	}
}
