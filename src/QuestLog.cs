/*
 * Holds the client-side state of one quest the hero has accepted. Init reads it from a network
 * packet in a fixed field order, looks up its QuestPrototype and name, and sets the failed and
 * finishable flags; OnQuestUpdate later overwrites the progress count and finishable flag.
 * IsCanShowCastbar, GetHideNpc and IsNeedPickItem combine those flags and the prototype's
 * condition fields with the hero's map, position and instance UID to decide what the scene shows.
 * Static helpers read the template tables to build quest-type and objective text, a status icon
 * name, a progress fraction and the length of a quest chain.
 */
using UnityEngine;

public class QuestLog : ZalleVik.UIItemData
{
	/// <summary>
	/// Set by Init for timed-out quests and for defend or escort-car quests without their creature.
	/// It overrides m_bCanBeFinish in CanBeFinished and stops the cast bar and the hidden NPC.
	/// </summary>
	private bool m_bFailed;
	/// <summary>
	/// Raw finishable flag as received. Read it through CanBeFinished, which reports false while
	/// the quest is failed.
	/// </summary>
	private bool m_bCanBeFinish;              

	// quest 关联的npc(NPC_CREATE)
	public uint m_CreateQuestCreatureGuid;
	/// <summary>
	/// Progress toward condition_num. Init and OnQuestUpdate read it from packets, the
	/// CanBeFinished setter raises it to condition_num, and GetFinishedProgress divides it by
	/// condition_num.
	/// </summary>
	public uint m_mobcount;

	/// <summary>
	/// Cleared to zero at the start of every Init.
	/// </summary>
	public uint m_questItemCount;

	public uint m_uQuestTypeFlag;             

	#region 时间
	/// <summary>
	/// Float copy of the packet's uint time value. Init marks a timed quest failed when this is 0,
	/// and it is zeroed when the quest fails or becomes finishable.
	/// </summary>
	public float m_time_left;
	public uint time;                         //时间
	#endregion

#region 任务解析
	public bool m_isTextParsed = false;
	/// <summary>
	/// Every instance member except the slot accessors dereferences this. It is set only by a
	/// successful Init lookup or by SetProto, so those members need one of the two to run first.
	/// </summary>
	public QuestPrototype m_questProto;
    public string QuestName;
    public QUEST_TYPE m_questType;
    /// <summary>
    /// Read from the packet only when the prototype's gangid is -1; otherwise it keeps its previous
    /// value. IsCanShowCastbar and GetHideNpc compare it with the hero's instance UID.
    /// </summary>
    public uint m_gangId;
    public uint m_star;
    /// <summary>
    /// Starts at 224, and IsNeedShowCastBar and GetHideNpc return early while the slot still holds
    /// 224. A log therefore takes part only after Init or SetSlot stores another value.
    /// </summary>
    public uint m_slot = 224;
	/// <summary>
	/// Filled lazily by GetShowCastBarPos, where Vector4.zero means not yet computed.
	/// </summary>
	private Vector4 m_ShowCastbarPos = Vector4.zero;	// Vector4(x,y,z,mapId) 目标点坐标

#endregion

	public QuestLog()
	{

	}

	/// <summary>
	/// Reads one quest record in this order: entry, slot, time left, finishable byte, mob count and
	/// creature guid, then gang id and star only for quests whose gangid is -1. Returns false
	/// straight after the entry when no QuestPrototype exists, so the rest of that record stays
	/// unread in the packet.
	/// </summary>
	public bool Init(NetPacket recvPacket)
	{
		m_isTextParsed = false;

		m_questItemCount = 0;

		uint questEntry;
		recvPacket.Read(out questEntry);

		if (QuestPrototype.mTemplateList.TryGetValue(questEntry, out m_questProto) == false)
		{
			return false;
		}

        m_questType = (QUEST_TYPE)m_questProto.questType;

		// These reads must follow the server's field order exactly; one misplaced read shifts
		// every later field.
		recvPacket.Read(out m_slot);

		uint timeLeft = 0;
		recvPacket.Read(out timeLeft);
		m_time_left = timeLeft * 1f;

		byte bCanBeFinished = 0;
		recvPacket.Read(out bCanBeFinished);

        recvPacket.Read(out m_mobcount);
		recvPacket.Read(out m_CreateQuestCreatureGuid);

        // Only gangid -1 quests carry the two extra uints. For other quests they are absent from
        // the packet, and reading them would consume the next record's bytes.
        if (m_questProto.gangid == -1)
        {
            recvPacket.Read(out m_gangId);
            recvPacket.Read(out m_star);
        }

		// Only a byte of exactly 1 counts as finishable; 0, 2 or any other value gives false.
		m_bCanBeFinish = (bCanBeFinished == 1 ? true : false);
        StringQuest strTmpl;
        // QuestName changes only when a string template exists for the quest id. Otherwise it
        // keeps its earlier value, which is null on a fresh log.
        if (StringQuest.mTemplateList.TryGetValue(m_questProto.Id, out strTmpl))
        {
            QuestName = strTmpl.strName;
        }

		// Defend and escort-car quests depend on their created creature. A zero guid marks the
		// quest failed and clears its time.
		if (m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_DEFEND ||
			m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ESCORT_CAR) 
		{
			if (m_CreateQuestCreatureGuid == 0) 
			{
				m_bFailed = true;
				m_time_left = 0;
			}
		}

		// A timed quest (nonzero limittime) whose time left arrived as 0 is failed. An untimed
		// quest with 0 time left stays active.
		if (m_questProto.limittime != 0 && m_time_left == 0)
		{
			m_bFailed = true;
		}

		return true;
	}

	/// <summary>
	/// Decides from quest state and condition type alone whether the objective uses a cast bar;
	/// IsCanShowCastbar adds the hero's position on top. It is false for finishable, failed and
	/// slot-224 quests. Cast quests need it only when srcitem is set and no creature guid came with
	/// the quest, while explore, dialog and answer quests always need it.
	/// </summary>
	public bool IsNeedShowCastBar()
	{
		if (CanBeFinished || Fialed || m_slot == 224)
		{
			return false;
		}

		if (m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_CAST && m_questProto.srcitem != 0 
			&& m_CreateQuestCreatureGuid == 0)
		{
			return true;
		}

		if (m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_EXPLORE 
			|| m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_DAILOG 
			|| m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ANSWER)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Computes the target point once from nav_npcId and caches it. x, y and z come from
	/// DataManager.GetGMapPosition, and w holds nav_npcId shifted right 10 bits, which
	/// IsCanShowCastbar compares with the hero's map id. Example: nav_npcId 5125 gives w = 5, since
	/// 5125 &gt;&gt; 10 = 5. A point that comes out exactly zero is recomputed on every call.
	/// </summary>
	public Vector4 GetShowCastBarPos()
	{
		if (m_ShowCastbarPos == Vector4.zero)
		{
			uint cId = (m_questProto.nav_npcId >> 10);

			Vector3 itemPos = new Vector3();
			float itemOri = 0.0f;
			ObjectDef.OBJECT_TYPE itemType = ObjectDef.OBJECT_TYPE.TYPE_OBJECT;
			DataManager.GetGMapPosition(m_questProto.nav_npcId, ref itemPos, ref itemOri, ref itemType);
			m_ShowCastbarPos = new Vector4(itemPos.x, itemPos.y, itemPos.z, cId * 1.0f);
		}

		return m_ShowCastbarPos;
	}

	/// <summary>
	/// True only when a cast bar is needed and the hero is on the target's map, in the matching
	/// gang instance when m_gangId is set, and within range on the horizontal plane.
	/// </summary>
	public bool IsCanShowCastbar()
	{
		if (!IsNeedShowCastBar())
		{
			return false;
		}

		Vector3 myPos = Hero.MyHero.Controller.PositionReal;
		Vector4 targetPos = GetShowCastBarPos();

		// The map id is stored in w as a float and cast back to ushort before it is compared with
		// the hero's instance map id.
		if (Hero.MyHero.InstanceID.MAPID != (ushort)targetPos.w)
		{
			return false;
		}

        // A zero m_gangId skips the instance check, so the bar can show in any instance of the
        // target map.
        if (m_gangId != 0)
        {
            if (Hero.MyHero.InstanceID.UID != m_gangId)
            {
				return false;
            }
        }

		// Squared distance over x and z only, so height is ignored and no square root is taken;
		// the 1.5 limit equals about 1.22 units of real distance. Example: dx 1 and dz 0.5 give
		// 1.25, which is inside; dx 1 and dz 1 give 2, which is outside.
		float dist = (targetPos.x - myPos.x) * (targetPos.x - myPos.x) + (targetPos.z - myPos.z) * (targetPos.z - myPos.z);

		if (dist > 1.5f)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Plain access to the failed flag. Unlike the CanBeFinished setter, setting it neither changes
	/// the time left nor posts an event.
	/// </summary>
	public bool Fialed 
	{
		get { return m_bFailed; }
		set { m_bFailed = value; }
	}
	
	/// <summary>
	/// The getter masks the stored flag with the failed flag. Setting true also zeroes the time
	/// left, fills m_mobcount up to condition_num and posts QUEST_BECANFINISHED with the quest id;
	/// setting false only clears the flag. The setter reads m_questProto, so Init or SetProto must
	/// run first.
	/// </summary>
	public bool CanBeFinished
	{
		get
		{
			return m_bFailed ? false : m_bCanBeFinish;
		}

		set
		{
			m_bCanBeFinish = value;

			if (value) 
			{
				m_time_left = 0;
                m_mobcount = m_questProto.condition_num;
				MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_BECANFINISHED, m_questProto.Id);
			}
		}
	}


	public void LoadQuestItems(NetPacket recvPacket)
	{
	}

	/// <summary>
	/// Installs a prototype without reading a packet and refreshes the quest type and name the same
	/// way Init does. Slot, counters, time and flags stay as they were.
	/// </summary>
	public void SetProto(QuestPrototype questProto)
	{
		m_questProto = questProto;
        m_questType = (QUEST_TYPE)m_questProto.questType;
        StringQuest strTmpl;
        if (StringQuest.mTemplateList.TryGetValue(m_questProto.Id, out strTmpl))
        {
            QuestName = strTmpl.strName;
        }
	}

	public void SetSlot(uint i)
	{
		m_slot = i;
	}

	public uint GetSlot()
	{
		return m_slot;
	}

	/// <summary>
	/// Removal is keyed by the current m_slot, so the slot must still match the one the hero stored
	/// this log under.
	/// </summary>
	public void Destroy()
	{
		Hero.MyHero.RemoveQuestLog(m_slot, false);
	}

	/// <summary>
	/// Reads a progress update as mob count, then finishable flag, straight into the fields. Unlike
	/// the CanBeFinished setter, it posts no QUEST_BECANFINISHED event and leaves the time alone.
	/// It also stores this quest as the hero's SecondaryQuestId before posting QUEST_UPDATE with
	/// the quest id.
	/// </summary>
	public void OnQuestUpdate(NetPacket recvPacket)
	{
		recvPacket.Read(out m_mobcount);
		recvPacket.Read(out m_bCanBeFinish);
        Hero.MyHero.SecondaryQuestId = this.m_questProto.Id;
		MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE, this.m_questProto.Id);
	}

	public string GetQuestTargetStr(int TargetNum)
	{
		return "you are electricity, you are light, you are my only myth!";
	}

	public uint GetQuestId()
	{
		return m_questProto.Id;
	}

	public QUEST_TYPE GetQuestType()
	{
		return m_questType;
	}

	/// <summary>
	/// Maps a quest type to a language string id and returns the first text of that StringLang.
	/// RING and CHALL share one id. Any other type, or an id without a template, yields an empty
	/// string.
	/// </summary>
	public static string GetQuestTypeName(QUEST_TYPE questType)
	{
		string strType = string.Empty;
		uint langId = 0;

		switch (questType)
		{
			case QUEST_TYPE.QUEST_TYPE_MAIN:
				langId = 20000000;
				break;
			case QUEST_TYPE.QUEST_TYPE_RING:
				langId = 20000001;
				break;
			case QUEST_TYPE.QUEST_TYPE_MINOR:
				langId = 20000002;
				break;
			case QUEST_TYPE.QUEST_TYPE_GANG:
				langId = 20000005;
				break;
            case QUEST_TYPE.QUEST_TYPE_CHALL:
                langId = 20000001;
                break;
		}

		if (langId != 0)
		{
			StringLang langTmpl = null;
			if (StringLang.mTemplateList.TryGetValue(langId, out langTmpl))
			{
				strType = langTmpl.text[0];
			}
		}

		return strType;
	}

	/// <summary>
	/// Returns the hero's log m_mobcount divided by condition_num, so 3 of 10 gives 0.3. Returns 0
	/// when the hero has no log for this quest id. The result is not clamped, so a count above
	/// condition_num gives a value above 1.
	/// </summary>
	public static float GetFinishedProgress(QuestPrototype questProto)
	{
		QuestLog questLog = Hero.MyHero.GetQuestLogByEntry(questProto.Id);
		if (questLog == null)
		{
			return 0;;
		}

        return (float)questLog.m_mobcount * 1.0f / (float)questProto.condition_num;
	}

	// 获取任务目标
	public static string GetQuestObjective(QuestPrototype questProto)
	{
		// Builds the objective text by choosing a language format string for the condition type
		// and filling it with names or numbers taken from condition_id, condition_num and the ext
		// fields. A null prototype gives an empty string; condition types not listed give null.
		if (questProto == null)
		{
			return string.Empty;
		}
		switch ((QUEST_CONDITION_TYPE)questProto.condition_type)
		{
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_SLAY:
				{				
					string targetText = DataManager.GetStringLangById(520000075);
					return string.Format(targetText, DataManager.GetCreatureName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_LOOT:
				{
					string targetText = DataManager.GetStringLangById(520000076);
					return string.Format(targetText, DataManager.GetItemName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_DAILOG:
				{
					string targetText = DataManager.GetStringLangById(520000077);
					return string.Format(targetText, DataManager.GetNpcName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ANSWER:
				{
					string targetText = DataManager.GetStringLangById(520000078);
					return string.Format(targetText, DataManager.GetNpcName(questProto.condition_id));
				}
			// Cast and morph quests show the name of the srcitem item when it has an item
			// template. Otherwise they show the name GetSpellLeamName returns for condition_id.
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_CAST:
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_MORPH:
				{
					ItemPrototype item = null;
					string castItemName = DataManager.GetSpellLeamName(questProto.condition_id);
					if (ItemPrototype.mTemplateList.TryGetValue(questProto.srcitem, out item))
					{
						castItemName = DataManager.GetStringLangById(item.nameId);
					}
					
                    string targetText = DataManager.GetStringLangById(520000079);
					return string.Format(targetText, castItemName);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_BUY:
				{
					string targetText = DataManager.GetStringLangById(520000080);
					// Two placeholders here: {0} is the item name and {1} the required count.
					return string.Format(targetText, DataManager.GetItemName(questProto.condition_id), questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ESCORT:
				{
					string targetText = DataManager.GetStringLangById(520000081);
					return string.Format(targetText, DataManager.GetCreatureName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_SEND_ITEM:
				{
					string targetText = DataManager.GetStringLangById(520000082);
					// condition_ext is the item and condition_id the NPC, the reverse of the
					// kill-get-item case below.
					return string.Format(targetText, DataManager.GetItemName(questProto.condition_ext), DataManager.GetNpcName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_KILL_GETITEM:
				{
					string targetText = DataManager.GetStringLangById(520000083);
					// condition_ext is the creature and condition_id the item.
					return string.Format(targetText, DataManager.GetCreatureName(questProto.condition_ext), DataManager.GetItemName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_PASS_MAPINSTANCE:
				{
					string targetText = DataManager.GetStringLangById(520000084);
					return string.Format(targetText, DataManager.GetMapName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_LEARNSPELL:
				{
					string targetText = DataManager.GetStringLangById(520000085);
					return string.Format(targetText, DataManager.GetMapName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_LEVELUP:
				{
					string targetText = DataManager.GetStringLangById(520000086);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_EXPLORE:
				{
					StringLang strTmpl = null;
					// The place name comes from the StringLang template keyed by condition_ext4.
					// Without that template the objective is an empty string.
					StringLang.mTemplateList.TryGetValue((uint)questProto.condition_ext4, out strTmpl);

					string targetText = DataManager.GetStringLangById(520000087);
					if (strTmpl != null)
					{
						return string.Format(targetText, strTmpl.text[0]);
					}
					else
					{
						return string.Empty;
					}
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_GUARD:
				{
					string targetText = DataManager.GetStringLangById(520000088);
					return string.Format(targetText, DataManager.GetMapTargetBossName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_MAPINSTANCE_KILL:
				{
                    // With condition_ext3 at 0, the target name is the language string whose id is
                    // condition_id. Any other value returns a fixed text with no placeholder.
                    if (questProto.condition_ext3 == 0)
                    {
                        string targetText = DataManager.GetStringLangById(520000089);
                        return string.Format(targetText, DataManager.GetStringLangById(questProto.condition_id));
                    }
                    else
                    {
                        return DataManager.GetStringLangById(1911004);  // 击杀怪物
                    }
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_OPENGEAR:
				{
					string targetText = DataManager.GetStringLangById(520000090);
					return string.Format(targetText, DataManager.GetMineName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_CHANGE_CLASS:
				{
					return DataManager.GetStringLangById(520000091);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ASYNCARENA:
				{
					string targetText = DataManager.GetStringLangById(520000092);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FIGHT_REACH:
				{
					string targetText = DataManager.GetStringLangById(520000093);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TITLE_ATTRI_VALUE:
				{
					string targetText = DataManager.GetStringLangById(520000094);
					// condition_id indexes UnitDef.FIGHT_ATTRIBUTES directly, so it must be within
					// that array's bounds.
					return string.Format(targetText, UnitDef.FIGHT_ATTRIBUTES[questProto.condition_id], questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_SPELL_REACH:
				{
					string targetText = DataManager.GetStringLangById(520000095);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_PET_GO:
				{
					string targetText = DataManager.GetStringLangById(520000096);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_PET_CATCH:
				{
					string targetText = DataManager.GetStringLangById(520000097);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_PET_LEVEL:
				{
					string targetText = DataManager.GetStringLangById(520000098);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_PET_WASH:
				{
					string targetText = DataManager.GetStringLangById(520000099);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_PET_QUALITY:
				{
					string targetText = DataManager.GetStringLangById(520000100);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_PET_JINJIE:
				{
                    string targetText = DataManager.GetStringLangById(13015);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_GUAJI:
				{
					string targetText = DataManager.GetStringLangById(520000102);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FINISH_EPIC_INS:
				{
                    uint section = 0;
                    uint subsection = 0;
                    EpicInstance epicIns;
                    // Without an epic instance template, the text shows section 0 and subsection
                    // 0.
                    if (EpicInstance.mTemplateList.TryGetValue(questProto.condition_id, out epicIns) && epicIns != null)
                    {
                        section = epicIns.sectionId;
                        subsection = epicIns.sectionSubId;
                    }

                    string targetText = DataManager.GetStringLangById(520000103);
                    return string.Format(targetText, section, subsection);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_WING_SHIELD:
				{
					string targetText = DataManager.GetStringLangById(520000104);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_WING_AOYISPELL:
				{
					string targetText = DataManager.GetStringLangById(520000105);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_STRENGTH:
				{
					string targetText = DataManager.GetStringLangById(520000106);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ENTER_EXPINSTANCE:
				{
					string targetText = DataManager.GetStringLangById(520000107);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_REFRESH_SHOP:
				{
					string targetText = DataManager.GetStringLangById(520000108);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_AUCTION_TIMES:
				{
					string targetText = DataManager.GetStringLangById(520000109);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_USE_DIAMOND:
				{
					string targetText = DataManager.GetStringLangById(520000110);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_OWN_ITEM:
				{
					string targetText = DataManager.GetStringLangById(520000111);

                    return string.Format(targetText, 
                        DataManager.GetItemQualitySprite(questProto.condition_id),
                        DataManager.GetItemName(questProto.condition_id), 
                        questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FIGHT_STUDY:
				{
					string targetText = DataManager.GetStringLangById(520000112);
					return string.Format(targetText, DataManager.GetCreatureName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_STAR_EQUIP:
				{
					string targetText = DataManager.GetStringLangById(520000113);
					// condition_ext is cast to an item quality to pick the quality name, and
					// condition_num fills {0}.
					return string.Format(targetText, questProto.condition_num, DataManager.GetEquipQualityName((ItemPrototype.ITEM_QUALITY)questProto.condition_ext));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_USE_BLUEPRINT:
				{
					ItemPrototype prototype;
					if (ItemPrototype.mTemplateList.TryGetValue(questProto.condition_id, out prototype))
					{
						string targetText = DataManager.GetStringLangById(520000114);
						// The item name is wrapped as [color]name[-] using the hex colour for the
						// item's quality. An unknown item returns an empty string.
						string itemName = string.Format("[{0}]{1}[-]", DataManager.GetItemHexQualityColor(prototype.quality), DataManager.GetStringLangById(prototype.nameId));
						return string.Format(targetText, questProto.condition_num, itemName);
					}
					return string.Empty;
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ENTER_HIGHEXPINSTANCE:
				{
					string targetText = DataManager.GetStringLangById(520000116);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_STRENGTH_ALL_EQUIP:
				{
					string targetText = DataManager.GetStringLangById(520000117);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_STAR:
				{
					string targetText = DataManager.GetStringLangById(520000118);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_STAR_ATTR:
				{
					string targetText = DataManager.GetStringLangById(520000119);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ITEM_WASH:
				{
					string targetText = DataManager.GetStringLangById(520000120);
					// condition_id is cast to a currency type for its display name.
					return string.Format(targetText, DataManager.GetCurrencyTypeName((CurrencyType)questProto.condition_id), questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ITEM_QUALITY_WASH:
				{
					string targetText = DataManager.GetStringLangById(520000547);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ITEM_GEM:
				{
					string targetText = DataManager.GetStringLangById(520000121);
					return string.Format(targetText, questProto.condition_num, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_SPLIT_ITEM:
				{
					string targetText = DataManager.GetStringLangById(520000122);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FINISH_RING:
				{
					string targetText = DataManager.GetStringLangById(520000123);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FINISH_GANG:
				{
					string targetText = DataManager.GetStringLangById(520000124);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ARENA_CWIN:
				{
					string targetText = DataManager.GetStringLangById(520000125);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ASYNCARENA_WIN:
				{
					string targetText = DataManager.GetStringLangById(520000126);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ASYNCARENA_RANK:
				{
					string targetText = DataManager.GetStringLangById(520000127);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_MUL_INSTANCE:
				{
					string targetText = DataManager.GetStringLangById(520000128);
					return string.Format(targetText, questProto.condition_num, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDTION_GANG_JOIN:
				{
					string targetText = DataManager.GetStringLangById(520000129);
					// Formatting with no arguments still processes braces: doubled braces
					// collapse, and any {0} placeholder would throw a FormatException.
					return string.Format(targetText);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDTION_GANG_DINE:
				{
					string targetText = DataManager.GetStringLangById(520000130);
					return string.Format(targetText, DataManager.GetCurrencyTypeName((CurrencyType)questProto.condition_id), questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_BIAOJU_SUCCESS:
				{
					string targetText = DataManager.GetStringLangById(520000131);
					// condition_id is cast to a BiaoJuColorType to get the colour text;
					// condition_num fills the first placeholder.
					return string.Format(targetText, questProto.condition_num, DataManager.GetBiaoJuColor((BiaoJuColorType)questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDTION_GANG_BOSS:
				{
					string targetText = DataManager.GetStringLangById(520000132);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_BIAOJU_PLUNDERR:
				{
					string targetText = DataManager.GetStringLangById(520000133);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_BLESS:
				{
					string targetText = DataManager.GetStringLangById(520000134);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_MUL_TOWER:
				{
					string targetText = DataManager.GetStringLangById(520000135);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUSET_CONDITION_TIRAL_INSTANCE:
				{
					string targetText = DataManager.GetStringLangById(520000136);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_DEMON_TITLE:
				{
					string targetText = DataManager.GetStringLangById(520000137);
					DemonLevel demonLevel = null;
					string levelName = string.Empty;
					// An unknown demon level leaves the name empty but still formats the count.
					if (DemonLevel.mTemplateList.TryGetValue(questProto.condition_id, out demonLevel))
					{
						levelName = DataManager.GetStringLangById(demonLevel.nameid);
					}
					return string.Format(targetText, levelName, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_MINI_TIMES:
				{
					string targetText = DataManager.GetStringLangById(520000138);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_EXCHANGE:
				{
					string targetText = DataManager.GetStringLangById(520000139);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_HAS_FRIEND:
				{
					string targetText = DataManager.GetStringLangById(520000140);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FINISH_RIFT_INS:
				{
					string targetText = DataManager.GetStringLangById(520000141);
					return string.Format(targetText, questProto.condition_num, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ENTER_BLOOD_INS:
				{
					string targetText = DataManager.GetStringLangById(520000142);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ENTER_BOSSINSTANCE:
				{
					string targetText = DataManager.GetStringLangById(520000143);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_XUETONG_SHENGJIE:
				{
					string targetText = DataManager.GetStringLangById(520000144);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_USE_ITEM:
				{
					ItemPrototype item = null;
					string itemName = string.Empty;
					if (ItemPrototype.mTemplateList.TryGetValue(questProto.condition_id, out item))
					{
						itemName = DataManager.GetStringLangById(item.nameId);
					}
					string targetText = DataManager.GetStringLangById(520000145);
					return string.Format(targetText, itemName, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FINISHED_XINYANG:
				{
					string targetText = DataManager.GetStringLangById(520000146);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_XINYANG_SPELL:
				{
					string targetText = DataManager.GetStringLangById(520000147);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_JOIN_GANG_COMBAT:
				{
					string targetText = DataManager.GetStringLangById(520000148);
					return string.Format(targetText, questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ZHUAN_SHENG:
				{
					return DataManager.GetStringLangById(520000149);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_HAS_CALL_GEM:
				{
					string targetText = DataManager.GetStringLangById(520000150);
					return string.Format(targetText,
						questProto.condition_ext,
						DataManager.GetItemCallGemName(questProto.condition_id));
				}	
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_HAS_BLUEPRINTMATERIAL:
				{
					string targetText = DataManager.GetStringLangById(520000151);
					// condition_ext2 is the count. A condition_id of 32 switches the material
					// lookup for condition_ext to the special-material name.
					return string.Format(targetText,
						questProto.condition_ext2,					
						questProto.condition_id == 32 ? DataManager.GetSpecialBluePrintMaterial(questProto.condition_ext) 
						: DataManager.GetBluePrintMaterial(questProto.condition_ext));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_EXECUTE_BLUEPRINT:
				{
					string targetText = DataManager.GetStringLangById(520000152);
					return string.Format(targetText,
						questProto.condition_num,
						questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_OWN_UNLOCK_SOUL:
				{
					string targetText = DataManager.GetStringLangById(520000153);
					return string.Format(targetText,
						questProto.condition_num,
						questProto.condition_id);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_OWN_STAR:
				{
					CharacterStarEquip starEquip = null;
					// Without a CharacterStarEquip template for condition_id, the case breaks out
					// of the switch and the method returns null, as for a type not listed.
					if (CharacterStarEquip.mTemplateList.TryGetValue(questProto.condition_id, out starEquip))
					{
						StringLang starName = null;
						StringLang.mTemplateList.TryGetValue(starEquip.nameid, out starName);
						string targetText = DataManager.GetStringLangById(520000154);
						return string.Format(targetText,
							questProto.condition_num,
							starName.text[0]);
					}
					break;
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ONE_DRAGON:
				{
					// Uses the same format string and creature name as the slay case.
					string targetText = DataManager.GetStringLangById(520000075);
					return string.Format(targetText, DataManager.GetCreatureName(questProto.condition_id));
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_FILL_PICTURE:
				{
					return DataManager.GetStringLangById(9600014);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_ADD_STUDENT:
				{
					string targetText = DataManager.GetStringLangById(20000384);
					return string.Format(targetText, questProto.condition_num);
				}
			case QUEST_CONDITION_TYPE.QUEST_CONDITION_FINISHED_DRAGON:
				{
					string targetText = DataManager.GetStringLangById(20000383);
					return string.Format(targetText, questProto.condition_num);
				}
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_FACTION_KILL:
                {
                    string targetText = null;
                    // condition_ext3 picks the format string: 0 uses the slay text and 1 uses a
                    // second one. Both are filled with the creature name.
                    if (questProto.condition_ext3 == 0)
                    {
                        targetText = DataManager.GetStringLangById(520000075);
                    }
                    else if (questProto.condition_ext3 == 1)
                    {
                        targetText = DataManager.GetStringLangById(520000629);
                    }

                    return string.Format(targetText, DataManager.GetCreatureName(questProto.condition_id));   // 使用名字
                }
			default:
				return null;
		}
		return null;
	}

	/// <summary>
	/// Returns a sprite name for the available, finished and not-finished statuses and an empty
	/// string for any other. Only questStatus is read from the argument.
	/// </summary>
	public static string GetQuestStatusIcon(QuestStatusAddType questStatusAndType)
	{
		switch (questStatusAndType.questStatus)
		{
			case QUEST_STATUS.QMGR_QUEST_AVAILABLE:
				return "renwu_icon_kejie";
			case QUEST_STATUS.QMGR_QUEST_FINISHED:
				return "renwu_icon_yiwan";
			case QUEST_STATUS.QMGR_QUEST_NOT_FINISHED:
				return "renwu_icon_weiwan";
			default:
				return string.Empty;

		}
	}

	/// <summary>
	/// Counts quests from beginQuestId to endQuestId inclusive by following next_quest_id, so begin
	/// equal to end gives 1. When the next quest is class-restricted, it looks for a sibling
	/// variant the hero's class may take and continues from that one. A missing template anywhere
	/// along the chain returns 0.
	/// </summary>
	public static uint CalcQuestCount(uint beginQuestId, uint endQuestId)
	{
		uint count = 1;

		while (beginQuestId != endQuestId)
		{
            QuestPrototype proto = null;
            if (!QuestPrototype.mTemplateList.TryGetValue(beginQuestId, out proto))
            {
                return 0;
            }

            uint nextQId = proto.next_quest_id;
            if (!QuestPrototype.mTemplateList.TryGetValue(nextQId, out proto))
            {
                return 0;
            }

			// A required_class of 0 means no class restriction, so the chain moves straight to
			// next_quest_id.
			if (proto.required_class != 0)
			{
                uint lastId = nextQId;
                // required_class is a bit mask tested with AND against the hero's class. Variants
                // are searched at consecutive ids: if 1001 excludes the hero's class, 1002 is
                // tried, then 1003, for as long as each lists beginQuestId as its previous quest.
                while (proto.previous_quest_id == beginQuestId && ((proto.required_class & (uint)Hero.MyHero.Class) == 0))
				{
                    if (!QuestPrototype.mTemplateList.TryGetValue(++lastId, out proto))
                    {
                        return 0;
                    }
				}

				// If the scan ran past the siblings, no variant allows the hero's class and the
				// chain cannot be followed.
				if (proto.previous_quest_id == beginQuestId)
				{
                    beginQuestId = proto.Id;
				}
				else
				{
					return 0;
				}
			}
			else
			{
                beginQuestId = nextQId;
			}

            ++count;
		}

		return count;
	}

    /// <summary>
    /// True only for a loot quest whose condition item is itemId and whose raw finishable flag is
    /// still false. The failed flag is not checked here.
    /// </summary>
    public bool IsNeedPickItem(uint itemId)
    {
        if (m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_LOOT &&
            m_questProto.condition_id == itemId && m_bCanBeFinish == false)
        {
            return true;
        }

        return false;
    }

    // 返回要隐藏的NPCid
    public uint GetHideNpc()
    {
		// Returns 0 for finishable, failed or slot-224 quests and for every condition other than
		// defend with condition_ext 0. For those defend quests it returns the quest giver id,
		// except that gangid -1 quests return it only while the hero's instance UID equals
		// m_gangId.
		if (CanBeFinished || Fialed || GetSlot() == 224)
		{
			return 0;
		}

		if (m_questProto.condition_type == (uint)QUEST_CONDITION_TYPE.QUEST_CONDITION_DEFEND && m_questProto.condition_ext == 0)
		{
			if (m_questProto.gangid == -1)
			{
				if (Hero.MyHero.InstanceID.UID == m_gangId)
				{
					return m_questProto.questGiverId;
				}
				else
				{
					return 0;
				}
			}
			else
			{
				return m_questProto.questGiverId;
			}
		}

		return 0;
    }
}
