/*
 * Handles the client side of spell, aura, cooldown, mount, pet and tutorial network traffic for
 * the local hero. The constructor subscribes handler methods to the session's opcode-indexed
 * delegate table. Send methods then build NetPacket requests, and Handle methods parse server
 * replies in the exact field order they arrive. Outgoing casts pass a chain of local checks
 * (templates, cooldown, freeze, control state, flags) before CMSG_SPELL_CAST is sent, and some
 * spells start their visual effect at once rather than waiting for the server's go message.
 * Incoming handlers find scene objects by guid through AppGame, drive animation, movement and
 * effect managers, and update the hero's spell, mount and pet collections. They report results
 * through MPEventManager events or HintUILayer message boxes, and leave UI-facing state in this
 * instance's public fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZalleVik;
using UnityEngine;

public class SpellHandler
{
	/// <summary>
	/// Number of spell equip slots; SendSpellEquipSave reads and writes exactly this many entries
	/// of the hero's m_EquipSpells, so the CMSG_SPELL_EQUIP_SAVE layout is the type followed by
	/// this many ints.
	/// </summary>
	public const uint SPELL_EQUIP_COUNT = 16u;

	/// <summary>
	/// Filled by HandleEggIncubateResp with one item per hatched pet proto id that yields item
	/// data; it is cleared at the start of every response, so it only ever holds the latest batch.
	/// </summary>
	public List<UIItemData> lstHatchPet = new List<UIItemData>();

	/// <summary>
	/// Keyed by pet guid; HandleSpellWashResp stores the washed spell string from a successful wash
	/// here, replacing any earlier entry for the same pet.
	/// </summary>
	public Dictionary<uint, string> m_PetSpellWashMap = new Dictionary<uint, string>();

	/// <summary>
	/// Cached by MyController on first access and reused afterwards.
	/// </summary>
	private PlayerController _Controller;

	/// <summary>
	/// Session passed to the constructor; every outgoing packet goes through its SendPacket and
	/// every handler is registered in its _handles table.
	/// </summary>
	private GameSession m_GameSession;

	public uint PowerAddTmp;

	public uint StrengthAddTmp;

	public uint AgilityAddTmp;

	public uint IntelligenceAddTmp;

	/// <summary>
	/// Reset to 0 at the very start of HandleMountQueryResp, before the guid check, then set to the
	/// mount id of the last entry flagged as equipped; it stays 0 when no entry is equipped or the
	/// reply is for another guid.
	/// </summary>
	public uint m_equipedMountId;

	/// <summary>
	/// Replaced as a whole by HandleSpellQueryWord: cleared, then refilled with the word ids from
	/// the reply in packet order.
	/// </summary>
	public List<uint> m_spellword = new List<uint>();

	/// <summary>
	/// Resolves the PlayerController from the session hero's Controller the first time it is read,
	/// so the first read needs m_GameSession.MyHero and its Controller to exist; later reads return
	/// the cached reference without looking it up again.
	/// </summary>
	public PlayerController MyController
	{
		get
		{
			if (_Controller == null)
			{
				_Controller = m_GameSession.MyHero.Controller.GetComponent<PlayerController>();
			}
			return _Controller;
		}
	}

	public SpellHandler(GameSession gameSession)
	{
		this.m_GameSession = gameSession;
		// Registering in the constructor puts all handlers in place as soon as the instance
		// exists; because every registration uses +=, calling InitHandler again adds a second
		// delegate per opcode and each message would then be handled twice.
		InitHandler();
	}

	public void InitHandler()
	{
		// Each line adds a delegate to the multicast slot indexed by the numeric opcode value; the
		// session invokes that slot with the received packet.
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_FIGHT_OFF_START] += HandleSpellFightOffStart;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_AURA_OFFSET] += HandleSpellAuraOffset;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_AURA_OFFSET_END] += HandleSpellAuraOffsetEnd;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_FIGHT_OFF_END] += HandleSpellFightOffEnd;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_SUCK_START] += HandleSpellSuckStart;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_SUCK_END] += HandleSpellSuckEnd;
		// All six stun, sleep and immobilize start and end opcodes share HandleSpellAuroState,
		// which tells them apart by reading recvPacket.OpCode.
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_STUN_START] += HandleSpellAuroState;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_STUN_END] += HandleSpellAuroState;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_SLEEP_START] += HandleSpellAuroState;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_SLEEP_END] += HandleSpellAuroState;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_IMMOBILIZE_START] += HandleSpellAuroState;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_IMMOBILIZE_END] += HandleSpellAuroState;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_PLAYER_LOAD_INIT] += HandlePlayerLoadInit;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_CAST_FAILED] += HandleSpellCastFailed;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_INTERRUPTE] += HandleSpellInterrupt;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_START] += HandleSpellStart;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_CHARGE] += HandleSpellCharge;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_CHANT] += HandleSpellChant;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_DELAYED] += HandleSpellDelayed;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_CHANNEL_START] += HandleSpellChannelStart;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_CHANNEL_UPDATE] += HandleSpellChannelUpdate;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_FINISH] += HandleSpellFinish;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_GO] += HandleSpellGo;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_GO_MISSILE] += HandleSpellGoMissile;
		// The same opcode the client sends from SendSpellCombo is also handled on receipt;
		// HandleSpellCombo reads a caster guid first and only replays the combo effect for casters
		// other than the local player.
		m_GameSession._handles[(int)GAME_OPCODE.CMSG_SPELL_COMBO] += HandleSpellCombo;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_COOLDOWN] += HandleSpellCooldown;
		// Eat start and end share one handler, which only consumes the leading guid.
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_EAT_START] += HandleSpellEat;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_EAT_END] += HandleSpellEat;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_REMOVE_COOLDOWN] += HandleSpellRemoveCooldown;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_LOG] += HandleSpellDamageLog;
		// Incoming CMSG_SPELL_OFFSET_NEW carries a unit guid followed by the same fields
		// SendSpellOffectNew writes.
		m_GameSession._handles[(int)GAME_OPCODE.CMSG_SPELL_OFFSET_NEW] += HandleSpellOffsetNew;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_ACTIVE_RESP] += HandleSpellActive;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_FORGET] += HandleSpellForget;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_RESET_ALL_RESP] += HandleSpellForgetAll;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_EQUIP_SAVE_RESP] += HandleSpellEquip;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_QUERY_WORD_RESP] += HandleSpellQueryWord;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_CAST_MSG] += HandleSpellCatchMsg;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_QUERY_RESP] += HandleMountQueryResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_MSG_UPDATE] += HandleMountMsgUpdate;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_DEL_MOUNT_RESP] += HandleMountDelMount;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_EQUIP_RESP] += HandleMountEquipResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_UNLOAD_RESP] += HandleMountUnLoadResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_DEL_RESP] += HandleMountDelResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_OBTAIN_RESP] += HandleMountObtainResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_TILI_LOW_RESP] += HandleMountTiliLowResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_TUTORIAL_ACTIVE] += HandleTutorialActive;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_TUTORIAL_END] += HandleTutorialEnd;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_AURA_ADD] += HandleAuraAdd;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_AURA_UPDATE] += HandleAuraUpdate;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_AURA_UPDATE2] += HandleAuraUpdate2;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_AURA_REMOVE] += HandleAuraRemove;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_AURA_REMOVE_ONE] += HandleAuraRemoveOneEffect;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_QUERY_RESP] += HandleSpellQueryResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP] += HandleSpellEquipQueryResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_EGG_INCUBATE_MUTI_RESP] += HandleEggIncubateResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_ADD_TILI_RESP] += HandleMountFeedResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_ADD_TALENT_RESP] += HandleMountAddTalentResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_ACTIVE_SPELL_RESP] += HandleMountSpellActiveResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_ADD_EXP_RESP] += HandleMountAddExpResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_UPGRADE_SPELL_RESP] += HandleUpgradeSpellResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_WASH_SPELL_RESP] += HandleSpellWashResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_SAVE_WASH_SPELL_RESP] += HandleSpellWashSaveResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_ADD_QUALITY_RESP] += HandleMountAddQualityResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_DEL_ATTR_RESP] += HandleMountDelAttrResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_WASH_COMFIRM_RESP] += HandleMountWashConfirmResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_WASH_ATTR_RESP] += HandleMountWashResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_ACTIVE_ATTRI_RESP] += HandleMountActiveAttriResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_MOUNT_INVITE_RESP] += HandleMountInviteResp;
		m_GameSession._handles[(int)GAME_OPCODE.SMSG_CAMERA_SHAKE] += HandleCameraShake;
	}

	/// <summary>
	/// Acts only when hero int field 23 is nonzero. It clears that field and resets the
	/// controller's mount locally before telling the server, so repeated calls send at most one
	/// CMSG_DIS_MOUNT until field 23 becomes nonzero again.
	/// </summary>
	public void SendDisMount(bool playSfx = true)
	{
		if (Hero.MyHero.GetI32Value(23u) != 0)
		{
			// Callers pass false to dismount without playing the ride effect.
			if (playSfx)
			{
				EffectManager.Instance.PlayEffect(MyController, "sfx_58084_ride", Hero.MyHero.Controller.gameObject, false, false, null);
			}
			Hero.MyHero.SetI32Value(23u, 0);
			Hero.MyHero.Controller.ResetMount();
			NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_DIS_MOUNT);
			m_GameSession.SendPacket(packet);
		}
	}

	/// <summary>
	/// Requests a mount only while hero int field 24 is 0. Apart from playing the ride effect it
	/// changes no local state, unlike SendDisMount.
	/// </summary>
	public void SendCastMount()
	{
		if (Hero.MyHero.GetI32Value(24u) == 0)
		{
			EffectManager.Instance.PlayEffect(MyController, "sfx_58084_ride", Hero.MyHero.Controller.gameObject, false, false, null);
			NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CAST_MOUNT);
			m_GameSession.SendPacket(packet);
		}
	}

	public void SendSpellCast(uint spellID, ulong guid, float x, float y, float z)
	{
		// Defaults: not triggered by a key press, and dismount after casting.
		SendSpellCast(spellID, guid, x, y, z, false, true);
	}

	public void SendSpellCast(uint spellID, ulong guid, float x, float y, float z, bool activeByPress)
	{
		SendSpellCast(spellID, guid, x, y, z, activeByPress, true);
	}

	/// <summary>
	/// Runs local gates in order, returning without sending on the first failure. The gates are:
	/// the spell and cast templates exist; no cooldown unless spellType bit 0x10 is set; the spell
	/// is not frozen; for non-default spells, no blocking flag or control animation; and flag
	/// 131072 versus bit 0x40. After passing, it marks the cast, sends CMSG_SPELL_CAST, optionally
	/// dismounts, and for bit 1 spells plays the go effect locally.
	/// </summary>
	public void SendSpellCast(uint spellID, ulong guid, float x, float y, float z, bool activeByPress, bool disMount)
	{
		SpellSync spellSync = null;
		SpellPrototype spellProto = null;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellID, out spellProto))
		{
			return;
		}
		Spell_Cast spellCast = null;
		if (!Spell_Cast.mTemplateList.TryGetValue(spellProto.castId, out spellCast))
		{
			return;
		}
		CastbarForm castBarForm = HintUILayer.Instance.GetCastbarForm();
		// An open teleport hint bar is closed before any other check, so it closes even when the
		// cast is then rejected.
		if (castBarForm.TargetOpenType == CastbarForm.OpenType.Teleport_Hint_Type)
		{
			castBarForm.EndShowProgreesBar();
		}
		if (MyController != null)
		{
			// Spells without bit 0x400 stop path finding, zero the move vector and clear the
			// running flag; spells with it leave movement untouched.
			if ((spellProto.spellType & 0x400) == 0)
			{
				MyController.m_MovementComponent.StopFindWay();
				MyController.m_MovementComponent.SetMoveDis(Vector3.zero);
				MyController.m_bIsRuning = false;
			}
			// The same SpellSync is used for the cooldown prospect, the freeze check and, later,
			// for registering the freeze.
			spellSync = MyController.m_SpellSync;
		}
		// Bit 0x10 spells skip the cooldown lookup here and also skip the freeze registration
		// further down, so only the freeze check limits them.
		if ((spellProto.spellType & 0x10) == 0)
		{
			CoolDown outValue;
			CoolDownMgr.Instance.GetCoolDownSpell(spellID, out outValue);
			if (outValue != null)
			{
				// A blocked key press is remembered through SetProspect instead of being dropped;
				// calls with activeByPress false just return.
				if (activeByPress)
				{
					spellSync.SetProspect(spellID);
				}
				return;
			}
		}
		// The freeze check applies to every spell, including those with bit 0x10.
		if (spellSync.IsSpellFreezed((int)spellID))
		{
			if (activeByPress)
			{
				spellSync.SetProspect(spellID);
			}
			return;
		}
		HeroCreateInfo createInfo;
		// The class default spell (defSpellId of the HeroCreateInfo row for the hero's class) and
		// spells with attribute 32768 skip the two checks inside. If no row exists for the class,
		// the checks are skipped as well. Every other spell is refused while HasOneOfFlag reports
		// mask 65602 on field 11, or while the animation is stun, sleep or immobilize.
		if (HeroCreateInfo.mTemplateList.TryGetValue((uint)Hero.MyHero.Class, out createInfo) && (ulong)spellID != createInfo.defSpellId && !spellProto.hasAttribute(32768u))
		{
			if (MyController._locatable.HasOneOfFlag(11u, 65602u))
			{
				return;
			}
			if (MyController.m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_STUN || MyController.m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_SLEEP || MyController.m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_IMMOBILIZE)
			{
				return;
			}
		}
		// This check is outside the default-spell exemption: any spell with type bit 0x40 is
		// refused while field 11 carries flag 131072.
		if (MyController._locatable.HasOneOfFlag(11u, 131072u) && (spellProto.spellType & 0x40u) > 0)
		{
			return;
		}
		// The controller is marked as casting before the packet goes out.
		MyController.SetIsCastSpell(true, spellID);
		if ((spellProto.spellType & 0x10) == 0)
		{
			// The freeze lasts goTime converted from milliseconds to seconds, e.g. goTime 800
			// freezes the spell for 0.8 s, during which IsSpellFreezed above rejects a second
			// cast.
			spellSync.AddSpellFreeze((int)spellID, (float)spellCast.goTime / 1000f);
		}
		// The turn update is sent just before the cast packet on the same session, so the server
		// gets the hero's facing first.
		m_GameSession.m_MovementHandler.SendPlayerTurn();
		// Layout: spell id, target guid, x, y, z as floats, then an empty string.
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_CAST);
		netPacket.Write(spellID);
		netPacket.Write(guid);
		netPacket.Write(x);
		netPacket.Write(y);
		netPacket.Write(z);
		netPacket.Write(string.Empty);
		m_GameSession.SendPacket(netPacket);
		// Dismounting happens after the cast packet has been sent; passing disMount false keeps
		// the hero mounted.
		if (disMount)
		{
			SendDisMount();
		}
		// Only spells with type bit 1 play their go-stage effect here; HandleSpellGo skips the
		// same effect for the local caster of such spells, so it is not shown twice.
		if ((spellProto.spellType & 1) == 0)
		{
			return;
		}
		// animIdGo holds '|'-separated combo segments; the first one is used for a plain cast.
		// Within a segment, '-' separates the animation name from an effect part of the form key
		// or key&delay. E.g. "A-1001&200|B" gives animation "A", effect key 1001 and a 200 ms
		// delay.
		string[] segments = spellCast.animIdGo.Split('|');
		string[] animParts = segments[0].Split('-');
		if (animParts.Length >= 2)
		{
			string[] effectParts = animParts[1].Split('&');
			// uint.Parse and float.Parse throw FormatException on non-numeric text, so a malformed
			// effect part aborts the method after the cast packet was already sent.
			uint key = uint.Parse(effectParts[0]);
			float delayMs = 0f;
			if (effectParts.Length > 1)
			{
				delayMs = float.Parse(effectParts[1]);
			}
			Spell_Effect spellEffect = null;
			if (Spell_Effect.mTemplateList.TryGetValue(key, out spellEffect) && MyController != null)
			{
				// A nonzero delay is converted to seconds and the effect is parsed later, e.g. 200
				// becomes WaitParseEffect(0.2); a zero delay parses at once.
				if (delayMs != 0f)
				{
					MyController.WaitParseEffect(delayMs / 1000f, spellEffect, guid, x, y, z);
				}
				else
				{
					MyController.ParseEffect(spellEffect, guid, x, y, z);
				}
				// Effect type 1 with subtype 40 starts a cooldown locally at once. It uses kind 0,
				// the spell id in the category slot and in the last slot, and recoveryTime for
				// both time arguments.
				if (spellEffect.effectType == 1 && spellEffect.effectSubType == 40)
				{
					CoolDownMgr.Instance.AddCoolDownEx(0u, 0u, spellProto.Id, spellProto.recoveryTime, spellProto.recoveryTime, spellProto.Id);
				}
			}
		}
		// Runs for every bit 1 spell, even when the segment has no effect part; animParts[0] is
		// then the whole first segment. Stage code 1 matches the one HandleSpellGo uses.
		SpellEffectMgr.Instance.AddSpellEffect(spellID, MyController.MyGuid, animParts[0], spellCast.sfxGo, 1);
	}

	/// <summary>
	/// Layout: target position, duration, direction, speed, then the back flag;
	/// HandleSpellOffsetNew reads the same fields after a leading guid.
	/// </summary>
	public void SendSpellOffectNew(Vector3 targetPos, uint duration, Vector3 dir, float speed, bool back)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_OFFSET_NEW);
		netPacket.Write(targetPos);
		netPacket.Write(duration);
		netPacket.Write(dir);
		netPacket.Write(speed);
		netPacket.Write(back);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendDownDBMount()
	{
		NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_DOUBLE_DOWN);
		m_GameSession.SendPacket(packet);
	}

	public void SendSpellCancel()
	{
		NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_CANCEL);
		m_GameSession.SendPacket(packet);
	}

	public void SendSpellPlayerCancel(uint spellId)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_PLAYER_CANCEL);
		netPacket.Write(spellId);
		m_GameSession.SendPacket(netPacket);
	}

	/// <summary>
	/// Only codes 933, 934 and 935 produce a message box; any other code is ignored.
	/// </summary>
	public void HandleError(uint errorCode)
	{
		switch (errorCode)
		{
		case 933u:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000269u), true);
			break;
		case 934u:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000270u), true);
			break;
		case 935u:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000271u), true);
			break;
		}
	}

	/// <summary>
	/// Unlike SendSpellCast, there are no cooldown, freeze, movement or control-state gates; only
	/// the two templates must exist. The packet is spell id, combo index and target guid. For bit 1
	/// spells, the effect is parsed with a zero position and registered with stage code 7 and the
	/// combo index.
	/// </summary>
	public void SendSpellCombo(uint spellId, int comboIndex, ulong guid)
	{
		SpellPrototype spellProto = null;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out spellProto))
		{
			return;
		}
		Spell_Cast spellCast = null;
		if (Spell_Cast.mTemplateList.TryGetValue(spellProto.castId, out spellCast))
		{
			m_GameSession.m_MovementHandler.SendPlayerTurn();
			NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_COMBO);
			netPacket.Write(spellId);
			netPacket.Write(comboIndex);
			netPacket.Write(guid);
			m_GameSession.SendPacket(netPacket);
			if ((spellProto.spellType & 1) != 0)
			{
				string[] segments = spellCast.animIdGo.Split('|');
				// comboIndex must be less than the number of '|' segments in animIdGo; a larger
				// index throws IndexOutOfRangeException after the packet was sent.
				string[] animParts = segments[comboIndex].Split('-');
				if (animParts.Length >= 2)
				{
					string[] effectParts = animParts[1].Split('&');
					uint key = uint.Parse(effectParts[0]);
					float delayMs = 0f;
					if (effectParts.Length > 1)
					{
						delayMs = float.Parse(effectParts[1]);
					}
					Spell_Effect spellEffect = null;
					if (Spell_Effect.mTemplateList.TryGetValue(key, out spellEffect) && MyController != null)
					{
						if (delayMs != 0f)
						{
							MyController.WaitParseEffect(delayMs / 1000f, spellEffect, guid, 0f, 0f, 0f);
						}
						else
						{
							MyController.ParseEffect(spellEffect, guid, 0f, 0f, 0f);
						}
					}
				}
				SpellEffectMgr.Instance.AddSpellEffect(spellId, MyController.MyGuid, animParts[0], spellCast.sfxGo, 7, comboIndex);
			}
		}
	}

	/// <summary>
	/// Before writing, the hero's equipped spell slots are rewritten in place. A spell whose
	/// prototype names a passive partner becomes expertSpellId if that partner is equipped in any
	/// slot, or protoSpellId if not. E.g. slot 0 holds a spell with passive 600, expert 501 and
	/// proto 499: with 600 equipped it becomes 501, otherwise 499. The packet is the type followed
	/// by all 16 slot values.
	/// </summary>
	public void SendSpellEquipSave(uint type = 0u)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_EQUIP_SAVE);
		netPacket.Write(type);
		for (int i = 0; i < SPELL_EQUIP_COUNT; i++)
		{
			SpellPrototype spellProto = null;
			// The prototype is looked up from the slot's value before this iteration changes it,
			// so both blocks below test the original spell's partner ids.
			if (SpellPrototype.mTemplateList.TryGetValue((uint)Hero.MyHero.m_EquipSpells[i], out spellProto))
			{
				if (spellProto.passiveSpellId != 0 && spellProto.expertSpellId != 0)
				{
					for (int j = 0; j < SPELL_EQUIP_COUNT; j++)
					{
						if (MyController.GetLocatable<Hero>().m_EquipSpells[j] == spellProto.passiveSpellId)
						{
							MyController.GetLocatable<Hero>().m_EquipSpells[i] = (int)spellProto.expertSpellId;
							break;
						}
					}
				}
				// When the partner is equipped this block leaves the slot alone, keeping any
				// expert swap made just above; it only reverts to protoSpellId when the partner is
				// missing.
				if (spellProto.passiveSpellId != 0 && spellProto.protoSpellId != 0)
				{
					bool partnerEquipped = false;
					for (int j = 0; j < SPELL_EQUIP_COUNT; j++)
					{
						if (MyController.GetLocatable<Hero>().m_EquipSpells[j] == spellProto.passiveSpellId)
						{
							partnerEquipped = true;
							break;
						}
					}
					if (!partnerEquipped)
					{
						MyController.GetLocatable<Hero>().m_EquipSpells[i] = (int)spellProto.protoSpellId;
					}
				}
			}
		}
		// Values are written after all swaps, so the server receives the rewritten slots, which
		// also stay in the local list.
		for (int k = 0; k < SPELL_EQUIP_COUNT; k++)
		{
			netPacket.Write(MyController.GetLocatable<Hero>().m_EquipSpells[k]);
		}
		m_GameSession.SendPacket(netPacket);
	}

	public void SendSpellLearnQuery()
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_QUERY);
		// The learn query carries the device's unique identifier string as its only field.
		netPacket.Write(SystemInfo.deviceUniqueIdentifier);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendSpellEquipQuery()
	{
		NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_EQUIP_QUERY);
		m_GameSession.SendPacket(packet);
	}

	public void SendSpellChargeDown(uint spellID)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_CHARGE_DONE);
		netPacket.Write(spellID);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendSpellActive(uint spellId)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_ACTIVE);
		netPacket.Write(spellId);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendGangSpellActive(uint spellId)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_GANG_SPELL_LEARN);
		netPacket.Write(spellId);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountQuery()
	{
		NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_QUERY);
		m_GameSession.SendPacket(packet);
	}

	public void SendMountEquip(uint mountId, uint nIndex = 0u)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_EQUIP);
		netPacket.Write(mountId);
		netPacket.Write(nIndex);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountFeed(uint id, int num)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_ADD_TILI);
		netPacket.Write(id);
		netPacket.Write(num);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountDel(uint id)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_DEL);
		netPacket.Write(id);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountAddQuality(uint guid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_ADD_QUALITY);
		netPacket.Write(guid);
		m_GameSession.SendPacket(netPacket);
	}

	/// <summary>
	/// Layout: mount guid, slot count, guid count, then every slot id, then every guid. The buffer
	/// is presized to 1024 bytes with InitMemory before writing.
	/// </summary>
	public void SendMountAddExp(uint mountguid, uint[] slotid, uint[] guid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_ADD_EXP);
		netPacket.InitMemory(1024);
		netPacket.Write(mountguid);
		netPacket.Write((uint)slotid.Length);
		netPacket.Write((uint)guid.Length);
		for (int i = 0; i < slotid.Length; i++)
		{
			netPacket.Write(slotid[i]);
		}
		for (int j = 0; j < guid.Length; j++)
		{
			netPacket.Write(guid[j]);
		}
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountAddTalent(uint id, uint autoBuy)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_ADD_TALENT);
		netPacket.Write(id);
		netPacket.Write(autoBuy);
		m_GameSession.SendPacket(netPacket);
	}

	/// <summary>
	/// Write order is egg id, slot id, material id, index, which differs from the parameter order.
	/// </summary>
	public void SendEggIncubate(uint eggId, uint materialId, uint index, uint slotid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_EGG_INCUBATE);
		netPacket.Write(eggId);
		netPacket.Write(slotid);
		netPacket.Write(materialId);
		netPacket.Write(index);
		m_GameSession.SendPacket(netPacket);
	}

	/// <summary>
	/// Writes count, autoBuy and then count slot ids, so slotid must hold at least count entries.
	/// The buffer is presized to 1024 bytes.
	/// </summary>
	public void SendEggIncubateMuti(uint count, uint autoBuy, uint[] slotid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_EGG_INCUBATE_MUTI);
		netPacket.InitMemory(1024);
		netPacket.Write(count);
		netPacket.Write(autoBuy);
		for (int i = 0; i < count; i++)
		{
			netPacket.Write(slotid[i]);
		}
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountSpellUpgrade(uint guid, uint spellId)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_UPGRADE_SPELL);
		netPacket.Write(guid);
		netPacket.Write(spellId);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountSpellWash(uint guid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_WASH_SPELL);
		netPacket.Write(guid);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountSaveSpellWash(uint guid, string spell)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_SAVE_WASH_SPELL);
		netPacket.Write(guid);
		netPacket.Write(spell);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountWash(uint guid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_WASH_ATTR);
		netPacket.Write(guid);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountDelAttr(uint guid, uint index)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_DEL_ATTR);
		netPacket.Write(guid);
		netPacket.Write(index);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountLock(uint guid, bool block)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_LOCK);
		netPacket.Write(guid);
		netPacket.Write(block);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountWashConfirm(uint guid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_WASH_COMFIRM);
		netPacket.Write(guid);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountSpellActive(uint guid)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_ACTIVE_SPELL);
		netPacket.Write(guid);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendMountUnload(uint mountId)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_MOUNT_UNLOAD);
		netPacket.Write(mountId);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendTutorialComplete(uint tutorialId)
	{
		NetPacket netPacket = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TUTORIAL_COMPLETE);
		netPacket.Write(tutorialId);
		m_GameSession.SendPacket(netPacket);
	}

	public void SendTutorialCompleteAll()
	{
		NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_TUTORIAL_COMPLETE_ALL);
		m_GameSession.SendPacket(packet);
	}

	public void SendSpellResetAll()
	{
		NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SPELL_RESET_ALL);
		m_GameSession.SendPacket(packet);
	}

	/// <summary>
	/// The hero's spells are loaded only when the leading guid is the local player's; otherwise the
	/// rest of the packet is ignored.
	/// </summary>
	public void HandleSpellQueryResp(NetPacket recvPacket)
	{
		ulong value = 0uL;
		recvPacket.Read(out value);
		if (value == MyController.MyGuid)
		{
			Hero.MyHero.LoadSpellPacket(recvPacket);
		}
	}

	/// <summary>
	/// The leading guid is read only to advance past it; the equip list is always loaded into the
	/// local hero.
	/// </summary>
	public void HandleSpellEquipQueryResp(NetPacket recvPacket)
	{
		ulong value = 0uL;
		recvPacket.Read(out value);
		Hero.MyHero.LoadSpellEquipPacket(recvPacket);
	}

	/// <summary>
	/// Layout: a pet count followed by that many proto ids. Ids for which CreateGameItemData
	/// returns null are skipped, so lstHatchPet can be shorter than the count. The success event
	/// and sound still fire whenever the count is above 0.
	/// </summary>
	public void HandleEggIncubateResp(NetPacket recvPacket)
	{
		uint petCount = 0u;
		recvPacket.Read(out petCount);
		lstHatchPet.Clear();
		uint protoId = 0u;
		for (int i = 0; i < petCount; i++)
		{
			recvPacket.Read(out protoId);
			UIGameItemData hatchedPet = Item.CreateGameItemData(protoId, 1u);
			if (hatchedPet != null)
			{
				lstHatchPet.Add(hatchedPet);
			}
		}
		if (petCount > 0)
		{
			MPEventManager.Instance.AddNewEvent(MPETypes.EGG_HALTH_SUC);
			AudioController.Play("ui_31");
		}
		else
		{
			// A zero count is reported with money pop-up entry 2.
			uint errorID = 2u;
			HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(errorID), true);
		}
	}

	/// <summary>
	/// Only result 0 shows a message and raises MOUNT_FEED_SUC; other results are silent.
	/// </summary>
	public void HandleMountFeedResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000267u), true);
			MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_FEED_SUC);
		}
	}

	public void HandleMountAddTalentResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		// Result 1 is success, 518 uses money pop-up entry 2, and any other value shows the
		// generic failure text.
		if (value == 1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000265u), true);
			MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_TANLENT_UPGRADE);
			AudioController.Play("ui_32");
		}
		else if (value == 518)
		{
			uint errorID = 2u;
			HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(errorID), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000266u), true);
		}
	}

	public void HandleMountSpellActiveResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000263u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000264u), true);
		}
		// The event is raised whatever the result, so listeners refresh after success and failure
		// alike.
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_SPELL_UPGRADE);
	}

	public void HandleMountAddExpResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261u), true);
		}
		else if (value == 7)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97000155u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_PET_UPGRADE);
	}

	public void HandleUpgradeSpellResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_SPELL_UPGRADE);
	}

	public void HandleSpellWashResp(NetPacket recvPacket)
	{
		uint result = 0u;
		recvPacket.Read(out result);
		// Only a successful reply carries the pet guid and washed spell string after the result;
		// failure replies are read no further. The event passes the result on to listeners.
		if (result == 0)
		{
			uint petGuid = 0u;
			recvPacket.Read(out petGuid);
			string washedSpells = string.Empty;
			recvPacket.Read(out washedSpells);
			m_PetSpellWashMap[petGuid] = washedSpells;
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_SPELL_WASH, result);
	}

	/// <summary>
	/// The reply's fields are not read; success text and event are raised on receipt.
	/// </summary>
	public void HandleSpellWashSaveResp(NetPacket recvPacket)
	{
		HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000603u), true);
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_SPELL_WASH_SAVE);
	}

	public void HandleMountAddQualityResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000262u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_PET_UP_QUALITY);
	}

	public void HandleMountDelAttrResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_PET_WASH_UPGRADE);
	}

	public void HandleMountWashConfirmResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_PET_WASH_UPGRADE);
	}

	public void HandleMountWashResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_PET_WASH_UPGRADE);
	}

	public void HandleMountActiveAttriResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		// The received value indexes UnitDef.FIGHT_ATTRIBUTES, and that entry is formatted into
		// the message text.
		HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000259u), UnitDef.FIGHT_ATTRIBUTES[value]), true);
	}

	/// <summary>
	/// Both uints are read and no other action is taken.
	/// </summary>
	public void HandleCameraShake(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		uint value2 = 0u;
		recvPacket.Read(out value2);
	}

	public void HandleMountInviteResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		// Results 0 and 4 carry a name string that is formatted into the message; 1, 2, 3, 5, 7, 8
		// and 9 show fixed texts, and any other result shows nothing.
		if (value == 0)
		{
			string value2 = string.Empty;
			recvPacket.Read(out value2);
			HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100203u), value2), true);
		}
		else if (value == 4)
		{
			string value3 = string.Empty;
			recvPacket.Read(out value3);
			HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100202u), value3), true);
		}
		else if (value == 1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000253u), true);
		}
		else if (value == 2)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000254u), true);
		}
		else if (value == 3)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000255u), true);
		}
		else if (value == 5)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000256u), true);
		}
		else if (value == 7)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000257u), true);
		}
		else if (value == 8)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000258u), true);
		}
		else if (value == 9)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100501u), true);
		}
	}

	/// <summary>
	/// Packet: unit guid, then, only for stun start, a uint passed to EnterState as a string.
	/// playerController is set only when the guid is the local player's, so only the local player
	/// is dismounted when a control effect begins.
	/// </summary>
	public void HandleSpellAuroState(NetPacket recvPacket)
	{
		ushort opCode = recvPacket.OpCode;
		ulong guid = 0uL;
		recvPacket.Read(out guid);
		uint value2 = 0u;
		LocatableController gameObject = AppGame.Instance.GetGameObject(guid);
		PlayerController playerController = null;
		if (AppGame.Instance.GetGameObject(guid) != null && guid == MyController.MyGuid)
		{
			playerController = AppGame.Instance.GetGameObject(guid).GetComponent<PlayerController>();
		}
		// When the unit is not in the scene the method returns, leaving the stun start's extra
		// uint unread.
		if (gameObject == null)
		{
			return;
		}
		switch ((GAME_OPCODE)opCode)
		{
		case GAME_OPCODE.SMSG_SPELL_STUN_START:
			recvPacket.Read(out value2);
			(gameObject as UnitController).m_AnimationComponent.BreakPrimAnm();
			(gameObject as UnitController).m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_STUN, value2.ToString());
			// Start cases break the current primary animation before entering the new state; end
			// cases just return the unit to idle.
			if ((bool)playerController)
			{
				GameSession.Instance.m_SpellHandler.SendDisMount();
			}
			break;
		case GAME_OPCODE.SMSG_SPELL_STUN_END:
			(gameObject as UnitController).m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
			break;
		case GAME_OPCODE.SMSG_SPELL_SLEEP_START:
			(gameObject as UnitController).m_AnimationComponent.BreakPrimAnm();
			(gameObject as UnitController).m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_SLEEP);
			if ((bool)playerController)
			{
				GameSession.Instance.m_SpellHandler.SendDisMount();
			}
			break;
		case GAME_OPCODE.SMSG_SPELL_SLEEP_END:
			(gameObject as UnitController).m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
			break;
		case GAME_OPCODE.SMSG_SPELL_IMMOBILIZE_START:
			(gameObject as UnitController).m_AnimationComponent.BreakPrimAnm();
			(gameObject as UnitController).m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_SLEEP);
			if ((bool)playerController)
			{
				GameSession.Instance.m_SpellHandler.SendDisMount();
			}
			break;
		case GAME_OPCODE.SMSG_SPELL_IMMOBILIZE_END:
			(gameObject as UnitController).m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
			break;
		}
	}

	/// <summary>
	/// Packet: a MoveInfo, then two floats, the second of which is the pull speed. Pathing is
	/// marked finished whenever the unit exists. A movement is started only when the speed is
	/// nonzero and the path has a point, and only the first path point is used.
	/// </summary>
	public void HandleSpellSuckStart(NetPacket recvPacket)
	{
		MoveInfo moveInfo = new MoveInfo();
		moveInfo.PacketToStruct(recvPacket);
		float value = 0f;
		recvPacket.Read(out value);
		float value2 = 0f;
		recvPacket.Read(out value2);
		LocatableController gameObject = AppGame.Instance.GetGameObject(moveInfo.playerGuid);
		if (!(gameObject == null))
		{
			UnitController unitController = gameObject as UnitController;
			unitController.m_PathMoveComponent.IsMoveToTargetFinished = true;
			if (!value2.Equals(0f) && moveInfo._movePath.Count > 0)
			{
				Vector3 vector = moveInfo._movePath[0];
				List<Vector3> list = new List<Vector3>();
				list.Add(vector);
				unitController.MoveSuck(list, value2);
			}
		}
	}

	/// <summary>
	/// The unit returns to idle only when it is not stunned, asleep or immobilized, so a control
	/// effect that began during the pull keeps its animation.
	/// </summary>
	public void HandleSpellSuckEnd(NetPacket recvPacket)
	{
		MoveInfo moveInfo = new MoveInfo();
		moveInfo.PacketToStruct(recvPacket);
		PlayerController playerController = AppGame.Instance.GetGameObjectComponent<PlayerController>(moveInfo.playerGuid);
		if (playerController != null && playerController.m_AnimationComponent.GetCurState() != STATE_ID.ACTION_STATE_STUN && playerController.m_AnimationComponent.GetCurState() != STATE_ID.ACTION_STATE_SLEEP && playerController.m_AnimationComponent.GetCurState() != STATE_ID.ACTION_STATE_IMMOBILIZE)
		{
			playerController.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
		}
	}

	/// <summary>
	/// Ends the offset movement on the unit named by the guid; objects that are not UnitControllers
	/// are ignored.
	/// </summary>
	public void HandleSpellAuraOffsetEnd(NetPacket recvPacket)
	{
		ulong guid = 0uL;
		recvPacket.Read(out guid);
		LocatableController gameObject = AppGame.Instance.GetGameObject(guid);
		if (!(gameObject == null))
		{
			UnitController unitController = gameObject as UnitController;
			if (!(unitController == null))
			{
				unitController.MoveAuraOffsetEnd();
			}
		}
	}

	/// <summary>
	/// Nothing happens unless the unit exists and is casting.
	/// </summary>
	public void HandleSpellAuraOffset(NetPacket recvPacket)
	{
		MoveInfo moveInfo = new MoveInfo();
		moveInfo.PacketToStruct(recvPacket);
		UnitController unitController = AppGame.Instance.GetGameObjectComponent<UnitController>(moveInfo.playerGuid);
		if (unitController == null || !unitController.IsCastingSpell())
		{
			return;
		}
		// This handler is registered for SMSG_SPELL_AURA_OFFSET, but the SMSG_SPELL_AURA_OFFSET_END
		// branch below is reached only if the same method is also bound to SMSG_SPELL_AURA_OFFSET_END.
		if (recvPacket.OpCode == (ushort)GAME_OPCODE.SMSG_SPELL_AURA_OFFSET)
		{
			Vector3 value = default(Vector3);
			recvPacket.Read(out value);
			float value2 = 0f;
			recvPacket.Read(out value2);
			// A non-positive speed leaves movement unchanged; otherwise only the first path point
			// is passed to MoveAuraOffset.
			if (value2 > 0f)
			{
				unitController.m_PathMoveComponent.IsMoveToTargetFinished = true;
				if (moveInfo._movePath.Count > 0)
				{
					List<Vector3> list = new List<Vector3>();
					Vector3 item = moveInfo._movePath[0];
					list.Add(item);
					unitController.MoveAuraOffset(list, value2);
				}
			}
		}
		else if (recvPacket.OpCode == (ushort)GAME_OPCODE.SMSG_SPELL_AURA_OFFSET_END)
		{
			unitController.m_PathMoveComponent.IsMoveToTargetFinished = true;
		}
	}

	/// <summary>
	/// Packet: a MoveInfo, a position as three floats, a speed float, a duration int in
	/// milliseconds and a further int. The duration is converted to seconds, e.g. 500 becomes 0.5
	/// s, before MoveFightOff is given the first path point.
	/// </summary>
	public void HandleSpellFightOffStart(NetPacket recvPacket)
	{
		MoveInfo moveInfo = new MoveInfo();
		moveInfo.PacketToStruct(recvPacket);
		Vector3 value = default(Vector3);
		recvPacket.Read(out value.x);
		recvPacket.Read(out value.y);
		recvPacket.Read(out value.z);
		float value2 = 0f;
		recvPacket.Read(out value2);
		int value3 = 0;
		recvPacket.Read(out value3);
		int value4 = 0;
		recvPacket.Read(out value4);
		LocatableController gameObject = AppGame.Instance.GetGameObject(moveInfo.playerGuid);
		if (!(gameObject == null))
		{
			UnitController unitController = gameObject as UnitController;
			unitController.m_PathMoveComponent.IsMoveToTargetFinished = true;
			if (moveInfo._movePath.Count > 0)
			{
				Vector3 item = moveInfo._movePath[0];
				List<Vector3> list = new List<Vector3>();
				list.Add(item);
				unitController.MoveFightOff(list, value2, (float)value3 / 1000f, value4);
			}
		}
	}

	public void HandleSpellFightOffEnd(NetPacket recvPacket)
	{
		MoveInfo moveInfo = new MoveInfo();
		// Parses the MoveInfo to consume it; no unit state changes.
		moveInfo.PacketToStruct(recvPacket);
	}

	/// <summary>
	/// The count is a byte, so one packet lists at most 255 spell ids. LoadSpellProto(0) runs once
	/// after all ids have been added.
	/// </summary>
	public void HandlePlayerLoadInit(NetPacket recvPacket)
	{
		byte spellCount = 0;
		recvPacket.Read(out spellCount);
		uint spellId = 0u;
		for (int i = 0; i < spellCount; i++)
		{
			recvPacket.Read(out spellId);
			Hero.MyHero.AddSpell(spellId);
		}
		Hero.MyHero.LoadSpellProto(0u);
	}

	public void HandleSpellCastFailed(NetPacket recvPacket)
	{
		ulong value = 0uL;
		uint spellId = 0u;
		uint errorCode = 0u;
		recvPacket.Read(out value);
		recvPacket.Read(out spellId);
		recvPacket.Read(out errorCode);
		// Error 909 retries the same spell at the controller's current target with a zero
		// position, passing through all SendSpellCast gates again. Any other error is ignored.
		if (errorCode == 909)
		{
			m_GameSession.m_SpellHandler.SendSpellCast(spellId, MyController.GetTargetNew(), 0f, 0f, 0f);
		}
	}

	public void HandleSpellInterrupt(NetPacket recvPacket)
	{
		ulong casterGuid = 0uL;
		uint spellId = 0u;
		uint value3 = 0u;
		recvPacket.Read(out casterGuid);
		recvPacket.Read(out spellId);
		recvPacket.Read(out value3);
		SpellPrototype spellProto = null;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out spellProto))
		{
			return;
		}
		// For spells without bit 1 the effect came from the server, so it is removed by caster and
		// spell id; bit 1 effects are left in place.
		if ((spellProto.spellType & 1) == 0)
		{
			SpellEffectMgr.Instance.RemoveSpellEffectByObjectSpellId(casterGuid, spellId);
		}
		// For the local caster, the cast bar closes and a chant animation returns to idle.
		if (casterGuid == MyController.MyGuid)
		{
			HintUILayer.Instance.GetCastbarForm().EndShowProgreesBar();
			if (Hero.MyHero.Controller.m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_SPELL_CHANT)
			{
				Hero.MyHero.Controller.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
			}
		}
	}

	/// <summary>
	/// Reads the header fields and a SpellCastTarget in order to consume the packet; no state is
	/// changed.
	/// </summary>
	public void HandleSpellCharge(NetPacket recvPacket)
	{
		ulong value = 0uL;
		uint value2 = 0u;
		string value3 = string.Empty;
		uint value4 = 0u;
		uint value5 = 0u;
		recvPacket.Read(out value);
		recvPacket.Read(out value2);
		recvPacket.Read(out value3);
		recvPacket.Read(out value4);
		recvPacket.Read(out value5);
		new SpellCastTarget().Init(recvPacket);
	}

	/// <summary>
	/// Reads a guid and then the fields SendSpellOffectNew writes. It finishes current pathing and
	/// moves the unit toward the single target point with the given speed and back flag. The
	/// duration and direction are read but not passed on.
	/// </summary>
	private void HandleSpellOffsetNew(NetPacket recvPacket)
	{
		ulong guid = 0uL;
		recvPacket.Read(out guid);
		Vector3 targetPos = default(Vector3);
		recvPacket.Read(out targetPos);
		uint duration = 0u;
		recvPacket.Read(out duration);
		Vector3 dir = default(Vector3);
		recvPacket.Read(out dir);
		float speed = 0f;
		recvPacket.Read(out speed);
		bool back = false;
		recvPacket.Read(out back);
		LocatableController gameObject = AppGame.Instance.GetGameObject(guid);
		if (!(gameObject == null))
		{
			UnitController unitController = gameObject as UnitController;
			if (!(unitController == null))
			{
				unitController.m_PathMoveComponent.IsMoveToTargetFinished = true;
				List<Vector3> list = new List<Vector3>();
				list.Add(targetPos);
				unitController.MoveAuraOffset(list, speed, back);
			}
		}
	}

	/// <summary>
	/// Packet: caster guid, spell id, a SpellCastTarget block, a byte count of target guids and
	/// those guids, then a second byte-counted guid list. Unknown spell or cast templates return
	/// before the target block is read.
	/// </summary>
	private void HandleSpellGo(NetPacket recvPacket)
	{
		ulong casterGuid = 0uL;
		uint spellId = 0u;
		byte targetCount = 0;
		SpellCastTarget spellCastTarget = new SpellCastTarget();
		recvPacket.Read(out casterGuid);
		recvPacket.Read(out spellId);
		SpellPrototype spellProto = null;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out spellProto))
		{
			return;
		}
		Spell_Cast spellCast = null;
		if (!Spell_Cast.mTemplateList.TryGetValue(spellProto.castId, out spellCast))
		{
			return;
		}
		spellCastTarget.Init(recvPacket);
		recvPacket.Read(out targetCount);
		LocatableController gameObject = AppGame.Instance.GetGameObject(casterGuid);
		if (gameObject != null)
		{
			// Spells with bit 0x80 never change cast state. For players, only spells without bit
			// 0x10 can set the cast flag here.
			if ((spellProto.spellType & 0x80) == 0)
			{
				PlayerController playerController = gameObject as PlayerController;
				if (playerController != null)
				{
					if (!(playerController != null) || (spellProto.spellType & 0x10) <= 0)
					{
						bool keepCurrentCast = false;
						SpellPrototype currentSpell = null;
						// If the player's current spell has bit 0x10, it is kept and the incoming
						// spell does not overwrite the cast state.
						if (playerController.m_nSpellId != 0 && SpellPrototype.mTemplateList.TryGetValue(playerController.m_nSpellId, out currentSpell) && (currentSpell.spellType & 0x10) > 0)
						{
							keepCurrentCast = true;
						}
						if (!keepCurrentCast)
						{
							playerController.SetIsCastSpell(true, spellId);
						}
					}
				}
			}
			// The effect is skipped only for the local player's own bit 1 spells without bit 0x80
			// or attributes 131072 and 262144, because SendSpellCast already played those. Every
			// other caster and spell gets the effect here.
			if (!(casterGuid == MyController.MyGuid && (spellProto.spellType & 1) > 0 && (spellProto.spellType & 0x80) == 0 && !spellProto.hasAttribute(131072u) && !spellProto.hasAttribute(262144u)))
			{
				// animIdGo is split on '-' only, so for a combo string such as "A-1&0|B-2" the
				// name passed is "A".
				string[] animParts = spellCast.animIdGo.Split('-');
				SpellEffectMgr.Instance.AddSpellEffect(spellId, casterGuid, animParts[0], spellCast.sfxGo, 1);
			}
			// Target guids are read in both branches so the second list after them is read from
			// the right position.
			for (int k = 0; k < targetCount; k++)
			{
				recvPacket.Read(out ulong _);
			}
		}
		else
		{
			for (int i = 0; i < targetCount; i++)
			{
				ulong targetGuid = 0uL;
				recvPacket.Read(out targetGuid);
			}
		}
		byte value7 = 0;
		recvPacket.Read(out value7);
		for (int j = 0; j < value7; j++)
		{
			recvPacket.Read(out ulong _);
		}
		// When the hero follows its team leader on map type 4 or 1, a cast by the leader makes the
		// AI attack at the leader's position with argument 3; HandleSpellCombo uses 1.
		if (Hero.MyHero.IsFollowLeader && casterGuid == Hero.MyHero.m_Team.m_leaderGuid && gameObject != null && (Hero.MyHero.mapInfo.maptype == 4 || Hero.MyHero.mapInfo.maptype == 1))
		{
			Hero.MyHero.Controller.m_PlayerAIController.FollowLeaderAttack(gameObject.PositionReal, 3);
		}
	}

	/// <summary>
	/// Packet: caster guid, spell id, effect id, a SpellCastTarget block, then a byte count of
	/// target guids. One missile is launched per target from the caster toward that guid. Unknown
	/// spell, cast or effect templates return before the target block is read.
	/// </summary>
	private void HandleSpellGoMissile(NetPacket recvPacket)
	{
		ulong casterGuid = 0uL;
		uint spellId = 0u;
		uint effectId = 0u;
		byte targetCount = 0;
		SpellCastTarget spellCastTarget = new SpellCastTarget();
		recvPacket.Read(out casterGuid);
		recvPacket.Read(out spellId);
		recvPacket.Read(out effectId);
		SpellPrototype spellProto = null;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out spellProto))
		{
			return;
		}
		Spell_Cast spellCast = null;
		if (!Spell_Cast.mTemplateList.TryGetValue(spellProto.castId, out spellCast))
		{
			return;
		}
		Spell_Effect spellEffect = null;
		if (!Spell_Effect.mTemplateList.TryGetValue(effectId, out spellEffect))
		{
			return;
		}
		spellCastTarget.Init(recvPacket);
		recvPacket.Read(out targetCount);
		LocatableController gameObject = AppGame.Instance.GetGameObject(casterGuid);
		if (gameObject != null)
		{
			if (spellEffect.sfxMissile.Length > 0)
			{
				// sfxMissile is "prefab" or "prefab|bone"; without a bone part the missile starts
				// from the bone named "Bip001 R Hand". If that bone is not found, it starts from
				// the caster's own position.
				string[] missileParts = spellEffect.sfxMissile.Split('|');
				string boneName = "Bip001 R Hand";
				if (missileParts.Length >= 2)
				{
					boneName = missileParts[1];
				}
				for (int i = 0; i < targetCount; i++)
				{
					ulong targetGuid = 0uL;
					recvPacket.Read(out targetGuid);
					Vector3 startPos = gameObject.transform.position;
					GameObject boneObject = UnityHelper.FindContain(gameObject.gameObject, boneName);
					if (boneObject != null)
					{
						startPos = boneObject.transform.position;
					}
					float delay = 0f;
					// For missile type 1, each target after the first is staggered by 0.1 s per
					// index, e.g. the third target (i = 2) fires after 0.2 s; other types fire all
					// at once.
					if (i >= 1 && spellEffect.sfxMissileType == 1)
					{
						delay = (float)i * 0.1f;
					}
					SpellEffectMgr.Instance.AddMissileEffect(casterGuid, targetGuid, missileParts[0], spellEffect.sfxMissileHit, spellEffect.sfxMissileSpeed, startPos, (MissileEffect.MISSILE_TYPE)spellEffect.sfxMissileType, delay);
				}
			}
		}
		else
		{
			for (int j = 0; j < targetCount; j++)
			{
				ulong targetGuid = 0uL;
				recvPacket.Read(out targetGuid);
			}
		}
	}

	/// <summary>
	/// Packet: caster guid, spell id, two strings, a uint, the chant time as an int, then a ulong
	/// passed to the cast bar. The chant effect is registered with stage code 3 even when the
	/// caster is not in the scene.
	/// </summary>
	public void HandleSpellChant(NetPacket recvPacket)
	{
		ulong casterGuid = 0uL;
		uint spellId = 0u;
		string value3 = string.Empty;
		string value4 = string.Empty;
		uint value5 = 0u;
		int chantTime = 0;
		ulong value7 = 0uL;
		recvPacket.Read(out casterGuid);
		recvPacket.Read(out spellId);
		recvPacket.Read(out value3);
		recvPacket.Read(out value4);
		recvPacket.Read(out value5);
		recvPacket.Read(out chantTime);
		recvPacket.Read(out value7);
		SpellPrototype spellProto = null;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out spellProto))
		{
			return;
		}
		Spell_Cast spellCast = null;
		if (!Spell_Cast.mTemplateList.TryGetValue(spellProto.castId, out spellCast))
		{
			return;
		}
		SpellEffectMgr.Instance.AddSpellEffect(spellId, casterGuid, spellCast.animIdChant, spellCast.sfxChant, 3);
		UnitController unitController = AppGame.Instance.GetGameObject(casterGuid) as UnitController;
		// ChantEnd is called only for a positive chant time on a unit that has an animation
		// component.
		if (unitController != null && chantTime > 0 && unitController.m_AnimationComponent != null)
		{
			unitController.m_AnimationComponent.ChantEnd(chantTime);
		}
		if (casterGuid == MyController.MyGuid)
		{
			// Only the local caster sees the progress bar; it shows the prototype's chantHint.
			HintUILayer.Instance.GetCastbarForm().BeginShowProgressBar(value7, chantTime, spellProto.chantHint);
		}
	}

	/// <summary>
	/// Reads the header fields and a SpellCastTarget in order to consume the packet; no state is
	/// changed.
	/// </summary>
	public void HandleSpellStart(NetPacket recvPacket)
	{
		ulong value = 0uL;
		uint value2 = 0u;
		string value3 = string.Empty;
		uint value4 = 0u;
		recvPacket.Read(out value);
		recvPacket.Read(out value2);
		recvPacket.Read(out value3);
		recvPacket.Read(out value4);
		new SpellCastTarget().Init(recvPacket);
	}

	public void HandleSpellDelayed(NetPacket recvPacket)
	{
	}

	public void HandleSpellChannelStart(NetPacket recvPacket)
	{
	}

	public void HandleSpellChannelUpdate(NetPacket recvPacket)
	{
	}

	/// <summary>
	/// Packet: unit guid, a bool and a uint. EndSpell is called on the unit if it is present.
	/// </summary>
	public void HandleSpellFinish(NetPacket recvPacket)
	{
		ulong guid = 0uL;
		recvPacket.Read(out guid);
		bool value2 = false;
		recvPacket.Read(out value2);
		uint value3 = 0u;
		recvPacket.Read(out value3);
		UnitController unitController = AppGame.Instance.GetGameObjectComponent<UnitController>(guid);
		if (unitController != null)
		{
			unitController.EndSpell();
		}
	}

	private void HandleSpellCombo(NetPacket recvPacket)
	{
		ulong casterGuid = 0uL;
		uint spellId = 0u;
		int comboIndex = 0;
		recvPacket.Read(out casterGuid);
		recvPacket.Read(out spellId);
		recvPacket.Read(out comboIndex);
		SpellPrototype spellProto = null;
		if (!SpellPrototype.mTemplateList.TryGetValue(spellId, out spellProto))
		{
			return;
		}
		Spell_Cast spellCast = null;
		if (!Spell_Cast.mTemplateList.TryGetValue(spellProto.castId, out spellCast))
		{
			return;
		}
		LocatableController gameObject = AppGame.Instance.GetGameObject(casterGuid);
		if (gameObject != null)
		{
			// The local player's combo effect was already played by SendSpellCombo, so only other
			// casters are handled here. The index is bounds-checked against the '|' segments
			// before use.
			if (casterGuid != MyController.MyGuid)
			{
				string[] segments = spellCast.animIdGo.Split('|');
				if (comboIndex < segments.Length)
				{
					string[] animParts = segments[comboIndex].Split('-');
					SpellEffectMgr.Instance.AddSpellEffect(spellId, casterGuid, animParts[0], spellCast.sfxGo, 7, comboIndex);
				}
			}
		}
		if (Hero.MyHero.IsFollowLeader && casterGuid == Hero.MyHero.m_Team.m_leaderGuid && gameObject != null && (Hero.MyHero.mapInfo.maptype == 4 || Hero.MyHero.mapInfo.maptype == 1))
		{
			Hero.MyHero.Controller.m_PlayerAIController.FollowLeaderAttack(gameObject.PositionReal, 1);
		}
	}

	/// <summary>
	/// Three layouts depending on the leading kind. Kind 2 carries only a time and starts a
	/// cooldown of kind 2. Kind 1 and any other kind carry category, a second value, time, spell id
	/// and a fifth value. When the fifth value is nonzero, it replaces the spell id and the second
	/// argument becomes 1.
	/// </summary>
	public void HandleSpellCooldown(NetPacket recvPacket)
	{
		uint SpellId;
		uint kind;
		recvPacket.Read(out kind);
		uint Category;
		uint num;
		uint CoolDownTime;
		if (kind == 2)
		{
			recvPacket.Read(out CoolDownTime);
			CoolDownMgr.Instance.AddCoolDownEx(2u, 0u, 0u, CoolDownTime, CoolDownTime, 0u);
			return;
		}
		uint num2;
		if (kind == 1)
		{
			recvPacket.Read(out Category);
			recvPacket.Read(out num);
			recvPacket.Read(out CoolDownTime);
			recvPacket.Read(out SpellId);
			recvPacket.Read(out num2);
			if (num2 == 0)
			{
				CoolDownMgr.Instance.AddCoolDownEx(1u, 0u, Category, CoolDownTime, num, SpellId);
			}
			else
			{
				CoolDownMgr.Instance.AddCoolDownEx(1u, 1u, Category, CoolDownTime, num, num2);
			}
		}
		else
		{
			recvPacket.Read(out Category);
			recvPacket.Read(out num);
			recvPacket.Read(out CoolDownTime);
			recvPacket.Read(out SpellId);
			recvPacket.Read(out num2);
			if (num2 == 0)
			{
				CoolDownMgr.Instance.AddCoolDownEx(0u, 0u, Category, CoolDownTime, num, SpellId);
				// For kinds other than 1 and 2, when the cooled spell is equipped, every other
				// nonzero equipped spell gets a cooldown of 1000. E.g. slots [10, 11, 0, 12] with
				// SpellId 11 give 10 and 12 that cooldown; the empty slot and 11 itself are
				// skipped.
				if (Hero.MyHero.m_EquipSpells.Exists((int p) => p == SpellId))
				{
					for (int i = 0; i < Hero.MyHero.m_EquipSpells.Count; i++)
					{
						uint equippedId = (uint)Hero.MyHero.m_EquipSpells[i];
						if (equippedId != 0 && equippedId != SpellId)
						{
							CoolDownMgr.Instance.AddCoolDownEx(0u, 0u, equippedId, 1000u, 1000u, equippedId);
						}
					}
				}
			}
			else
			{
				CoolDownMgr.Instance.AddCoolDownEx(0u, 1u, Category, CoolDownTime, num, num2);
			}
		}
	}

	public void HandleSpellEat(NetPacket recvPacket)
	{
		ulong value = 0uL;
		recvPacket.Read(out value);
	}

	/// <summary>
	/// The first uint is read only to advance; the second is the spell id whose cooldown is
	/// removed.
	/// </summary>
	public void HandleSpellRemoveCooldown(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		uint outValue = 0u;
		recvPacket.Read(out outValue);
		CoolDownMgr.Instance.RemoveSpellCoolDown(outValue);
	}

	/// <summary>
	/// Packet: attacker guid, defender guid, spell id, attack result, damage, final HP and one
	/// further field, all read before any scene lookup. Numbers are shown by the defender's
	/// HealthComponent, which is added if missing. Map type 10 and creature types 5, 11, 12 and 13
	/// force display even when the local player is not involved.
	/// </summary>
	private void HandleSpellDamageLog(NetPacket recvPacket)
	{
		CombatLog combatLog = new CombatLog();
		uint spellId = 0u;
		recvPacket.Read(out combatLog.m_attacker);
		recvPacket.Read(out combatLog.m_defender);
		recvPacket.Read(out spellId);
		recvPacket.Read(out combatLog.m_attackResult);
		recvPacket.Read(out combatLog.m_damage);
		recvPacket.Read(out combatLog.m_finalHP);
		recvPacket.Read(out combatLog.m_attackerMama);
		bool forceShow = false;
		if (Hero.MyHero.mapInfo.maptype == 10)
		{
			forceShow = true;
		}
		LocatableController defenderObject = AppGame.Instance.GetGameObject(combatLog.m_defender);
		LocatableController attackerObject = AppGame.Instance.GetGameObject(combatLog.m_attacker);
		string hurtSfx = string.Empty;
		SpellPrototype spellProto = null;
		if (SpellPrototype.mTemplateList.TryGetValue(spellId, out spellProto))
		{
			hurtSfx = spellProto.hurtSfx;
		}
		// If either the attacker or the defender is not in the scene, nothing is shown.
		if (!defenderObject || !attackerObject)
		{
			return;
		}
		CreatureController creatureController = defenderObject as CreatureController;
		if (creatureController != null && (creatureController.m_Creature.m_CreatureProto.CreatureType == 5 || creatureController.m_Creature.m_CreatureProto.CreatureType == 11 || creatureController.m_Creature.m_CreatureProto.CreatureType == 12 || creatureController.m_Creature.m_CreatureProto.CreatureType == 13))
		{
			forceShow = true;
		}
		HealthComponent component = defenderObject.GetComponent<HealthComponent>();
		if (component == null)
		{
			component = defenderObject.gameObject.AddComponent<HealthComponent>();
		}
		bool showFyEffects = true;
		// Negative damage is treated as a hit: it can dismount, interrupt casting and set the
		// auto-attack enemy.
		if (combatLog.m_damage < 0)
		{
			if (combatLog.m_defender == MyController.MyGuid && (bool)defenderObject.GetComponent<PlayerController>())
			{
				// When another player hits the local player, the hero dismounts and any open cast
				// bar closes, with a chant returning to idle.
				PlayerController playerController = attackerObject as PlayerController;
				if (playerController != null)
				{
					GameSession.Instance.m_SpellHandler.SendDisMount();
					CastbarForm castbarForm = HintUILayer.Instance.GetCastbarForm();
					if (castbarForm.IsShow())
					{
						castbarForm.EndShowProgreesBar();
						if (Hero.MyHero.Controller.GetComponent<AnimationComponent>().GetCurState() == STATE_ID.ACTION_STATE_SPELL_CHANT)
						{
							Hero.MyHero.Controller.GetComponent<AnimationComponent>().EnterState(STATE_ID.ACTION_STATE_IDLE);
						}
					}
				}
				// While the defender plays "spell_99999_go", current spell ids 24, 25, 26 and 30
				// suppress the hit effects. Any other current spell is cancelled on the server and
				// the local cast flag is cleared.
				if (defenderObject.GetComponent<PlayerController>().m_AnimationComponent.GetCurAnim().Equals("spell_99999_go"))
				{
					if (Hero.MyHero.Controller.m_nSpellId == 24 || Hero.MyHero.Controller.m_nSpellId == 25 || Hero.MyHero.Controller.m_nSpellId == 26 || Hero.MyHero.Controller.m_nSpellId == 30)
					{
						showFyEffects = false;
					}
					else
					{
						MyController.GetLocatable<Hero>().GameServerSession.m_SpellHandler.SendSpellCancel();
						MyController.SetIsCastSpell(false, 0u);
					}
				}
			}
			// The auto action's enemy is set only once, while it is still 0, and only when the hit
			// lands on the hero or on the auto action's target.
			if (Hero.MyHero.Controller != null && Hero.MyHero.Controller.m_PlayerAIController.MyAutoAction != null && Hero.MyHero.Controller.m_PlayerAIController.MyAutoAction.m_EnemyGuid == 0 && (combatLog.m_defender == MyController.MyGuid || combatLog.m_defender == Hero.MyHero.Controller.m_PlayerAIController.MyAutoAction.targetGuid))
			{
				Hero.MyHero.Controller.m_PlayerAIController.MyAutoAction.m_EnemyGuid = combatLog.m_attacker;
			}
		}
		// On map type 4, a player who hits the hero is added as a gray player while the hero's
		// float field 34 is below 60.
		if (combatLog.m_defender == MyController.MyGuid && Hero.MyHero.mapInfo.maptype == 4 && combatLog.m_damage < 0)
		{
			PlayerController attackerPlayer = attackerObject as PlayerController;
			if ((bool)attackerPlayer && Hero.MyHero.GetF32Value(34u) < 60f)
			{
				MyController.AddGrayPlayer(attackerPlayer);
			}
		}
		// On map type 4, when the hero hits a player whose float field 34 is below 60, the hero's
		// own controller is added as a gray player.
		if (combatLog.m_attacker == MyController.MyGuid && Hero.MyHero.mapInfo.maptype == 4 && combatLog.m_damage < 0)
		{
			PlayerController defenderPlayer = defenderObject as PlayerController;
			if ((bool)defenderPlayer && defenderPlayer._locatable.GetF32Value(34u) < 60f)
			{
				MyController.AddGrayPlayer(MyController);
			}
		}
		component.OnNetDamage(attackerObject, combatLog, hurtSfx, showFyEffects, forceShow);
		// A creature hit by or hitting the local player, or a forced one, is outlined. Its name is
		// shown unless it is dead. If its prototype has a nonzero eggId, it becomes the catch
		// candidate.
		if ((combatLog.m_defender == MyController.MyGuid || MyController.MyGuid == combatLog.m_attacker || forceShow) && creatureController != null)
		{
			creatureController.OutlineRed();
			if (!creatureController.IsDead())
			{
				creatureController.ShowCreatureUnitName();
			}
			CreaturePrototype creatureProto = null;
			CreaturePrototype.mTemplateDir.TryGetValue(creatureController.m_Creature.m_templateId, out creatureProto);
			if (creatureProto != null && creatureProto.eggId != 0)
			{
				MyController.m_CheckCatchObject = defenderObject.gameObject;
			}
		}
		// On map type 3, hits by the local player write the final HP into the defender player's
		// int field 5 and broadcast that change.
		if (Hero.MyHero.mapInfo.maptype == 3 && MyController.MyGuid == combatLog.m_attacker)
		{
			PlayerController defenderController = AppGame.Instance.GetGameObjectComponent<PlayerController>(combatLog.m_defender);
			if (defenderController != null)
			{
				defenderController.GetLocatable<Player>().SetI32Value(5u, combatLog.m_finalHP);
				defenderController.GetLocatable<Player>().BoardCastAttrDataChanged(5u, false);
			}
		}
	}

	/// <summary>
	/// The first uint is read only to advance; then a count and that many word ids replace
	/// m_spellword.
	/// </summary>
	public void HandleSpellQueryWord(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		uint wordCount = 0u;
		recvPacket.Read(out wordCount);
		m_spellword.Clear();
		for (int i = 0; i < wordCount; i++)
		{
			uint word = 0u;
			recvPacket.Read(out word);
			m_spellword.Add(word);
		}
	}

	public void HandleSpellCatchMsg(NetPacket recvPacket)
	{
		uint result = 0u;
		recvPacket.Read(out result);
		// Result 0 carries an item id and opens the catch success window for it. Results 1 to 4
		// show their own texts, and any other result shows nothing.
		if (result == 0)
		{
			uint itemId = 0u;
			recvPacket.Read(out itemId);
			MPEventManager.Instance.AddNewEvent(MPETypes.SKILL_UPGRADE);
			SpellCatchSucForm spellCatchSucForm = MainUILayer.Instance.PushForm("SpellCatchSucWnd") as SpellCatchSucForm;
			spellCatchSucForm.ShowItem(itemId);
			return;
		}
		switch (result)
		{
		case 1u:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000249u), true);
			break;
		case 2u:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000250u), true);
			break;
		case 3u:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000251u), true);
			break;
		case 4u:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000252u), true);
			break;
		}
	}

	public void HandleSpellEquip(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		// Results 1 and 2 have specific texts and every other value, 0 included, shows the generic
		// one; SKILL_EQUIPE is raised in every case.
		if (value == 1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100087u), true);
		}
		else if (value == 2)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100088u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100065u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.SKILL_EQUIPE);
	}

	/// <summary>
	/// Clears the hero's current tutorial prototype and ends the hint; no fields are read.
	/// </summary>
	public void HandleTutorialEnd(NetPacket recvPacket)
	{
		MyController.GetLocatable<Hero>().m_tutorialPrototype = null;
		MyController.m_TutorialComponent.EndHint();
	}

	public void HandleTutorialActive(NetPacket recvPacket)
	{
		uint tutorialId = 0u;
		recvPacket.Read(out tutorialId);
		TutorialPrototype tutorial = null;
		// Unknown tutorial ids, or a hero without a controller, are ignored.
		if (TutorialPrototype.mTemplateList.TryGetValue(tutorialId, out tutorial) && !(Hero.MyHero.Controller == null))
		{
			Hero.MyHero.Controller.m_TutorialComponent.ActiveTutorial(tutorial);
		}
	}

	/// <summary>
	/// The id is removed from both the mount and the pet dictionaries, so the same reply works for
	/// either kind.
	/// </summary>
	public void HandleMountDelMount(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (m_GameSession.MyHero.m_lstMountStruct.ContainsKey(value))
		{
			m_GameSession.MyHero.m_lstMountStruct.Remove(value);
		}
		if (m_GameSession.MyHero.m_lstPetStruct.ContainsKey(value))
		{
			m_GameSession.MyHero.m_lstPetStruct.Remove(value);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_LIST_DELETE);
	}

	/// <summary>
	/// Updates one mount or pet entry for the local hero; replies for other guids are ignored. The
	/// field order matches HandleMountQueryResp, and the entry replaces any existing one with the
	/// same guid in the matching dictionary.
	/// </summary>
	public void HandleMountMsgUpdate(NetPacket recvPacket)
	{
		ulong guid = 0uL;
		recvPacket.Read(out guid);
		if (guid != Hero.MyHero.Guid)
		{
			return;
		}
		MountStruct mountStruct = new MountStruct();
		recvPacket.Read(out mountStruct.m_nGuid);
		recvPacket.Read(out mountStruct.m_nMountId);
		recvPacket.Read(out mountStruct.m_bEquipped);
		recvPacket.Read(out mountStruct.m_nTili);
		recvPacket.Read(out mountStruct.m_nQuality);
		recvPacket.Read(out mountStruct.m_nExp);
		recvPacket.Read(out mountStruct.m_nLevel);
		recvPacket.Read(out mountStruct.m_nSpeed);
		recvPacket.Read(out mountStruct.m_nAddhp);
		recvPacket.Read(out mountStruct.m_nTalent);
		string spells = string.Empty;
		recvPacket.Read(out spells);
		// Here the kind comes from the spell string: an empty string marks a mount (1) and a
		// non-empty one a pet (0). HandleMountQueryResp uses the ItemPet template instead.
		mountStruct.isMount = (uint)(string.IsNullOrEmpty(spells) ? 1 : 0);
		if (mountStruct.isMount == 0)
		{
			string[] spellParts = spells.Split('|');
			if (spellParts != null)
			{
				// The last '|' piece is dropped, e.g. "12|34|" splits into "12", "34" and "",
				// giving the two ids 12 and 34. Pieces that fail to parse stay 0.
				mountStruct.m_nPetSpells = new uint[spellParts.Length - 1];
				for (int i = 0; i < spellParts.Length - 1; i++)
				{
					if (!string.IsNullOrEmpty(spellParts[i]))
					{
						uint.TryParse(spellParts[i], out mountStruct.m_nPetSpells[i]);
					}
				}
			}
		}
		else if (string.IsNullOrEmpty(spells))
		{
			uint.TryParse(spells, out mountStruct.m_nPetSpell);
		}
		recvPacket.Read(out mountStruct.m_nLock);
		recvPacket.Read(out mountStruct.isMainSpell);
		// Six fixed blocks of five values each are read into arrays by index, so every one of
		// these arrays must already hold five elements.
		for (int j = 0; j < 5; j++)
		{
			recvPacket.Read(out mountStruct.m_nAttId[j]);
		}
		for (int k = 0; k < 5; k++)
		{
			recvPacket.Read(out mountStruct.m_nAttValue[k]);
		}
		for (int l = 0; l < 5; l++)
		{
			recvPacket.Read(out mountStruct.m_nAttValueNext[l]);
		}
		for (int m = 0; m < 5; m++)
		{
			recvPacket.Read(out mountStruct.m_nAttValueMin[m]);
		}
		for (int n = 0; n < 5; n++)
		{
			recvPacket.Read(out mountStruct.m_nAttValueMax[n]);
		}
		for (int index = 0; index < 5; index++)
		{
			recvPacket.Read(out mountStruct.m_nAttWashValue[index]);
		}
		if (mountStruct.isMount == 0)
		{
			m_GameSession.MyHero.m_lstPetStruct[mountStruct.m_nGuid] = mountStruct;
		}
		else
		{
			m_GameSession.MyHero.m_lstMountStruct[mountStruct.m_nGuid] = mountStruct;
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_LIST_UPDATE);
	}

	/// <summary>
	/// Rebuilds both the pet and mount dictionaries from scratch for the local hero; a reply for
	/// another guid returns after only m_equipedMountId has been reset. Each entry is marked isUse
	/// and bHave, and MOUNT_LIST_UPDATE is raised once at the end.
	/// </summary>
	public void HandleMountQueryResp(NetPacket recvPacket)
	{
		m_equipedMountId = 0u;
		ulong guid = 0uL;
		recvPacket.Read(out guid);
		if (guid != Hero.MyHero.Guid)
		{
			return;
		}
		uint mountCount = 0u;
		recvPacket.Read(out mountCount);
		Hero.MyHero.m_lstPetStruct.Clear();
		Hero.MyHero.m_lstMountStruct.Clear();
		for (int i = 0; i < mountCount; i++)
		{
			MountStruct mountStruct = new MountStruct();
			recvPacket.Read(out mountStruct.m_nGuid);
			recvPacket.Read(out mountStruct.m_nMountId);
			ItemPet itemPet = null;
			// The mount-or-pet kind comes from the ItemPet template; if no template exists,
			// isMount keeps its default value.
			if (ItemPet.mTemplateList.TryGetValue(mountStruct.m_nMountId, out itemPet))
			{
				mountStruct.isMount = itemPet.ismount;
			}
			recvPacket.Read(out mountStruct.m_bEquipped);
			recvPacket.Read(out mountStruct.m_nTili);
			recvPacket.Read(out mountStruct.m_nQuality);
			recvPacket.Read(out mountStruct.m_nExp);
			recvPacket.Read(out mountStruct.m_nLevel);
			recvPacket.Read(out mountStruct.m_nSpeed);
			recvPacket.Read(out mountStruct.m_nAddhp);
			recvPacket.Read(out mountStruct.m_nTalent);
			string spells = string.Empty;
			recvPacket.Read(out spells);
			// Pets parse the '|' list dropping the final piece, as in HandleMountMsgUpdate; mounts
			// take a non-empty string as a single spell id.
			if (mountStruct.isMount == 0)
			{
				string[] spellParts = spells.Split('|');
				if (spellParts != null)
				{
					mountStruct.m_nPetSpells = new uint[spellParts.Length - 1];
					for (int j = 0; j < spellParts.Length - 1; j++)
					{
						if (!string.IsNullOrEmpty(spellParts[j]))
						{
							uint.TryParse(spellParts[j], out mountStruct.m_nPetSpells[j]);
						}
					}
				}
			}
			else if (!string.IsNullOrEmpty(spells))
			{
				uint.TryParse(spells, out mountStruct.m_nPetSpell);
			}
			recvPacket.Read(out mountStruct.m_nLock);
			recvPacket.Read(out mountStruct.isMainSpell);
			for (int k = 0; k < 5; k++)
			{
				recvPacket.Read(out mountStruct.m_nAttId[k]);
			}
			for (int l = 0; l < 5; l++)
			{
				recvPacket.Read(out mountStruct.m_nAttValue[l]);
			}
			for (int m = 0; m < 5; m++)
			{
				recvPacket.Read(out mountStruct.m_nAttValueNext[m]);
			}
			for (int n = 0; n < 5; n++)
			{
				recvPacket.Read(out mountStruct.m_nAttValueMin[n]);
			}
			for (int index = 0; index < 5; index++)
			{
				recvPacket.Read(out mountStruct.m_nAttValueMax[index]);
			}
			for (int index = 0; index < 5; index++)
			{
				recvPacket.Read(out mountStruct.m_nAttWashValue[index]);
			}
			if (mountStruct.m_bEquipped)
			{
				m_equipedMountId = mountStruct.m_nMountId;
			}
			mountStruct.isUse = true;
			mountStruct.bHave = true;
			if (mountStruct.isMount == 0)
			{
				m_GameSession.MyHero.m_lstPetStruct[mountStruct.m_nGuid] = mountStruct;
			}
			else
			{
				m_GameSession.MyHero.m_lstMountStruct[mountStruct.m_nGuid] = mountStruct;
			}
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_LIST_UPDATE);
	}

	/// <summary>
	/// Scans only the mount dictionary, casting each value to MountStruct; pets are not considered.
	/// </summary>
	public bool HaveMount(uint mountId)
	{
		foreach (KeyValuePair<uint, UIItemData> lstMountStruct in m_GameSession.MyHero.m_lstMountStruct)
		{
			if (((MountStruct)lstMountStruct.Value).m_nMountId == mountId)
			{
				return true;
			}
		}
		return false;
	}

	public void HandleMountEquipResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		// Result 1 shows one text and anything else another; MOUNT_EQUIP_SUC is raised in both
		// cases.
		if (value == 1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000600u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000708u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_EQUIP_SUC);
	}

	public void HandleMountTiliLowResp(NetPacket recvPacket)
	{
		// No fields are read; the notice uses MessageManager with an OK button and no callback.
		MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(520000248u), DataManager.GetCommandName(CommandName.eOK), null);
	}

	/// <summary>
	/// The guid is read only to advance; the following uint is passed with MOUNT_OBTAIN_NEW.
	/// </summary>
	public void HandleMountObtainResp(NetPacket recvPacket)
	{
		ulong value = 0uL;
		recvPacket.Read(out value);
		uint value2 = 0u;
		recvPacket.Read(out value2);
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_OBTAIN_NEW, value2);
	}

	public void HandleMountUnLoadResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		if (value == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000709u), true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000601u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_EQUIP_SUC);
	}

	public void HandleMountDelResp(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		// Only result 0 raises the event; other results are silent.
		if (value == 0)
		{
			MPEventManager.Instance.AddNewEvent(MPETypes.MOUNT_EQUIP_SUC);
		}
	}

	public void HandleSpellActive(NetPacket recvPacket)
	{
		uint spellId = 0u;
		recvPacket.Read(out spellId);
		int result = 0;
		recvPacket.Read(out result);
		// The spell is loaded and added before the result is examined, so it is added whatever the
		// result code. Codes 937 to 944 and 947 show texts, and 937 also plays a sound.
		// SKILL_EQUIPE is raised in every case.
		MyController.GetLocatable<Hero>().LoadSpellProto(spellId);
		MyController.GetLocatable<Hero>().AddSpell(spellId);
		if (result == 937)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100076u), true);
			AudioController.Play("ui_36");
		}
		else if (result == 939)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000128u), true);
		}
		else if (result == 938)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000461u), true);
		}
		else if (result == 940)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000338u), true);
		}
		else if (result == 942)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000243u), true);
		}
		else if (result == 943)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000244u), true);
		}
		else if (result == 944)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000245u), true);
		}
		else if (result == 941)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000246u), true);
		}
		else if (result == 947)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000247u), true);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.SKILL_EQUIPE);
	}

	public void HandleSpellForget(NetPacket recvPacket)
	{
		uint value = 0u;
		recvPacket.Read(out value);
		MyController.GetLocatable<Hero>().RemoveSpell(value);
	}

	public void HandleSpellForgetAll(NetPacket recvPacket)
	{
		// After removing every spell locally, the full spell list is requested again through
		// SendSpellLearnQuery.
		MyController.GetLocatable<Hero>().RemoveSpellAll();
		SendSpellLearnQuery();
	}

	public void HandleAuraUpdate(NetPacket recvPacket)
	{
		// Two uints are passed to the local controller's aura duration update; the packet names no
		// unit.
		recvPacket.Read(out uint value);
		recvPacket.Read(out uint value2);
		if (MyController != null)
		{
			MyController.UpdateSpellAuraDuration(value, value2);
		}
	}

	public void HandleAuraUpdate2(NetPacket recvPacket)
	{
		recvPacket.Read(out ulong value);
		UnitController unitController = AppGame.Instance.GetGameObject(value) as UnitController;
		if (unitController != null)
		{
			// Everything after the guid is parsed by the unit itself.
			unitController.LoadAndUpdateAura(recvPacket);
		}
	}

	public void HandleAuraAdd(NetPacket recvPacket)
	{
		recvPacket.Read(out ulong value);
		LocatableController gameObject = AppGame.Instance.GetGameObject(value);
		if (gameObject == null)
		{
			// When the unit is not in the scene yet, the stream is rewound to its start and
			// handling is retried in a coroutine, which reads the guid again.
			recvPacket.Content.Seek(0L, SeekOrigin.Begin);
			AppGame.Instance.StartCoroutine(WaitingHandleAuraAdd(value, recvPacket));
			return;
		}
		UnitController unitController = gameObject as UnitController;
		if (unitController != null)
		{
			unitController.LoadSpellAuraPacket(recvPacket);
		}
	}

	/// <summary>
	/// Polls at one-second intervals up to 10 times, e.g. a unit that appears after 3 s is found on
	/// the fourth check. After the last wait it tries once more and drops the aura if the unit is
	/// still absent.
	/// </summary>
	private IEnumerator WaitingHandleAuraAdd(ulong guid, NetPacket recvPacket)
	{
		int nCount = 10;
		while (AppGame.Instance.GetGameObject(guid) == null && nCount > 0)
		{
			nCount--;
			yield return new WaitForSeconds(1f);
		}
		recvPacket.Read(out ulong guidTarget);
		UnitController unitController = AppGame.Instance.GetGameObjectComponent<UnitController>(guidTarget);
		if (unitController != null)
		{
			unitController.LoadSpellAuraPacket(recvPacket);
		}
	}

	public void HandleAuraRemoveOneEffect(NetPacket recvPacket)
	{
		// The first guid is read only to advance; the second names the unit, and the three uints
		// are passed unchanged to the effect manager.
		recvPacket.Read(out ulong _);
		recvPacket.Read(out ulong value);
		recvPacket.Read(out uint value2);
		recvPacket.Read(out uint value3);
		recvPacket.Read(out uint value4);
		LocatableController gameObject = AppGame.Instance.GetGameObject(value);
		if (!(gameObject == null))
		{
			SpellEffectMgr.Instance.RemoveAurasEffectOneEffect(value, value2, value3, value4);
		}
	}

	public void HandleAuraRemove(NetPacket recvPacket)
	{
		// The first guid is read only to advance. For a UnitController, the buff with id value2 is
		// removed and MPE_REMOVEDEBUFF is raised with the unit guid; aura effects are removed for
		// any object present in the scene.
		recvPacket.Read(out ulong _);
		recvPacket.Read(out ulong value);
		recvPacket.Read(out uint value2);
		recvPacket.Read(out uint value3);
		LocatableController gameObject = AppGame.Instance.GetGameObject(value);
		if (!(gameObject == null))
		{
			UnitController unitController = gameObject as UnitController;
			if (unitController != null)
			{
				unitController.getBuffData().removeItem(value2);
				MPEventManager.Instance.AddNewEvent(MPETypes.MPE_REMOVEDEBUFF, value);
			}
			SpellEffectMgr.Instance.RemoveAurasEffect(value, value2, value3);
		}
	}
}
