/*
 * Keeps the client-side picture of the player's gang and fills it from server packets.
 * LoadGangByPacket calls ReadGangInfo and then ReadGangMember for each member in the packet.
 * ProcessGangMsg turns server notices into a capped text log and chat lines. Donated items live in
 * the last five slots of m_gangItems, and join requests live in gangApplyList. Each packet reader
 * has to consume fields in exactly the order the server wrote them, because every later read
 * depends on the ones before it.
 */
using System;
using System.Collections.Generic;
using ZalleVik;

public class Gang
{
	private Hero m_hero;

	private int m_landNum;

	private uint m_Ranking;

	/// <summary>
	/// Pending join requests, kept unique by reqAddId through AddApplyPlayer.
	/// </summary>
	public List<GangAddItem> gangApplyList = new List<GangAddItem>();

	private static Response s_enterInstanceResponse;

	/// <summary>
	/// Log of formatted gang notices; ProcessGangMsg keeps only the newest 30.
	/// </summary>
	public List<string> m_GangMsg = new List<string>();

	public GangInformation m_gangInfo = new GangInformation();

	/// <summary>
	/// Members keyed by playerId; ReadGangMember updates entries in place rather than replacing
	/// them.
	/// </summary>
	public Dictionary<uint, GangMember> m_members = new Dictionary<uint, GangMember>();

	/// <summary>
	/// Fixed-size slot array where a null slot is empty; the donate-item methods use only the last
	/// five slots.
	/// </summary>
	public GangItem[] m_gangItems = new GangItem[GangItem.MAX_GANG_ITEMS];

	public GangBuild m_gangBuild = new GangBuild();

	public Hero MyHero
	{
		get
		{
			return this.m_hero;
		}
		set
		{
			this.m_hero = value;
		}
	}

	public int LandNum
	{
		get
		{
			return this.m_landNum;
		}
		set
		{
			this.m_landNum = value;
		}
	}

	public uint Ranking
	{
		get
		{
			return this.m_Ranking;
		}
		set
		{
			this.m_Ranking = value;
		}
	}

	public Gang(Hero hero)
	{
		this.MyHero = hero;
		// Starting a new gang object clears any join requests the hero already holds.
		this.MyHero.m_gangApplyList.Clear();
	}

	public void LoadGangByPacket(NetPacket pack)
	{
		// The info object is replaced on every load, but m_members is not cleared, so members
		// missing from this packet stay in the dictionary.
		this.m_gangInfo = new GangInformation();
		Gang.ReadGangInfo(pack, ref this.m_gangInfo);
		// The member block is optional: a packet that ends after the gang info leaves the members
		// as they were.
		if (pack.CanRead())
		{
			int memberCount = 0;
			pack.Read(out memberCount);
			for (int i = 0; i < memberCount; i++)
			{
				this.ReadGangMember(pack);
			}
		}
		// A boss count above zero marks the gang match as open and asks the player to enter the
		// instance; pressing OK sends the gang's Id, and Cancel does nothing.
		if (this.m_gangInfo.activityOpenBossCount > 0u)
		{
			SubMenu.SetBossNum();
			SubMenu.isOpenGangMatch = true;
			MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98324004u), DataManager.GetCommandName(CommandName.eOK), delegate(MessageBox box)
			{
				Hero.MyHero.GameServerSession.m_GangHandler.SendEnterMapInstance(Hero.MyHero.m_gang.m_gangInfo.Id, false);
			}, DataManager.GetCommandName(CommandName.eCancel), null);
		}
		else
		{
			SubMenu.isOpenGangMatch = false;
		}
	}

	public uint GetTitileNum(GANG_TITLE_TYPE title)
	{
		uint count = 0u;
		foreach (KeyValuePair<uint, GangMember> current in this.m_members)
		{
			if (Gang.GetTitle(current.Value.title) == title)
			{
				count += 1u;
			}
		}
		return count;
	}

	/// <summary>
	/// Reads the gang info fields in wire order. The leading flag, when false, means a second block
	/// of spell, boss, donate and timing fields follows the gauntlet data; bossDiff and
	/// nAutoAcceptType are read in both cases.
	/// </summary>
	public static void ReadGangInfo(NetPacket pack, ref GangInformation gangInfo)
	{
		bool flag = false;
		pack.Read(out flag);
		pack.Read(out gangInfo.Id);
		pack.Read(out gangInfo.name);
		pack.Read(out gangInfo.gangicon);
		pack.Read(out gangInfo.level);
		pack.Read(out gangInfo.money);
		pack.Read(out gangInfo.gold);
		pack.Read(out gangInfo.mastername);
		pack.Read(out gangInfo.notice);
		pack.Read(out gangInfo.number);
		pack.Read(out gangInfo.fighting);
		pack.Read(out gangInfo.exp);
		pack.Read(out gangInfo.extAddNum);
		pack.Read(out gangInfo.gauntlet);
		pack.Read(out gangInfo.gauntleted);
		pack.Read(out gangInfo.maxNum);
		pack.Read(out gangInfo.m_Notice);
		gangInfo.gauntletInfo.Clear();
		gangInfo.gauntletedInfo.Clear();
		// Gauntlet strings hold '|'-separated entries of the form "a:b:text". For example,
		// "12:3:abc|" gives the entries "12:3:abc" and "", and the empty one is skipped.
		string[] gauntletEntries = gangInfo.gauntlet.Split(new char[]
		{
			'|'
		});
		string[] gauntletedEntries = gangInfo.gauntleted.Split(new char[]
		{
			'|'
		});
		for (int i = 0; i < gauntletEntries.Length; i++)
		{
			if (!(gauntletEntries[i] == null) && !(gauntletEntries[i] == string.Empty))
			{
				string[] gauntletFields = gauntletEntries[i].Split(new char[]
				{
					':'
				});
				// Entries without exactly three fields are ignored. The first two fields are
				// parsed as unsigned numbers, becoming 0 if parsing fails, and the first number is
				// the key.
				if (gauntletFields.Length == 3)
				{
					uint[] gauntletNumbers = new uint[2];
					for (int j = 0; j < 2; j++)
					{
						uint.TryParse(gauntletFields[j], out gauntletNumbers[j]);
					}
					GangGauntInfo gangGauntInfo = new GangGauntInfo(gauntletNumbers[0], gauntletNumbers[1], gauntletFields[2]);
					gangInfo.gauntletInfo.Add(gauntletNumbers[0], gangGauntInfo);
				}
			}
		}
		for (int k = 0; k < gauntletedEntries.Length; k++)
		{
			if (!(gauntletedEntries[k] == null) && !(gauntletedEntries[k] == string.Empty))
			{
				string[] gauntletedFields = gauntletedEntries[k].Split(new char[]
				{
					':'
				});
				if (gauntletedFields.Length == 3)
				{
					uint[] gauntletedNumbers = new uint[2];
					for (int l = 0; l < 2; l++)
					{
						uint.TryParse(gauntletedFields[l], out gauntletedNumbers[l]);
					}
					GangGauntInfo gangGauntInfo2 = new GangGauntInfo(gauntletedNumbers[0], gauntletedNumbers[1], gauntletedFields[2]);
					gangInfo.gauntletedInfo.Add(gauntletedNumbers[0], gangGauntInfo2);
				}
			}
		}
		if (!flag)
		{
			pack.Read(out gangInfo.spells);
			pack.Read(out gangInfo.activityOpenBossCount);
			pack.Read(out gangInfo.activityBossItem);
			pack.Read(out gangInfo.activityOpenBossTime);
			pack.Read(out gangInfo.donateCount);
			pack.Read(out gangInfo.beginTotemTime);
			pack.Read(out gangInfo.getGoldTime);
			pack.Read(out gangInfo.manorGoldProduction);
			pack.Read(out gangInfo.lastFiDonateTime);
			pack.Read(out gangInfo.FiDonateCount);
			List<uint> list = new List<uint>();
			// Each '|'-separated spell id is parsed, and an entry that fails to parse adds 0. An
			// empty spells string therefore still yields one 0.
			string[] spellIds = gangInfo.spells.Split(new char[]
			{
				'|'
			});
			for (int m = 0; m < spellIds.Length; m++)
			{
				uint item = 0u;
				uint.TryParse(spellIds[m], out item);
				list.Add(item);
			}
			// The same learned list fills both the player-spell list and the arrow-spell list,
			// each filtered by its learn type.
			Gang.GetGangSpell(gangInfo.m_GangSpell, list, Spell_Learn.SPELL_LEARN_TYPE.eGangPlayerSpell);
			Gang.GetGangSpell(gangInfo.m_GangArrowSpell, list, Spell_Learn.SPELL_LEARN_TYPE.eArrowSpell);
		}
		pack.Read(out gangInfo.bossDiff);
		pack.Read(out gangInfo.nAutoAcceptType);
		MPEventManager.Instance.AddNewEvent(MPETypes.SKILL_UPGRADE);
	}

	/// <summary>
	/// Returns one entry per spell group. The group list is seeded from templates of category 1 at
	/// spell level 1 that match the type, each with id 0 and addValue set to the group. Each
	/// learned id whose template belongs to a seeded group then replaces that group's entry with a
	/// fresh pair carrying only the id, and a later learned id wins over an earlier one. For
	/// example, with group 7 seeded and learned ids [0, 705], where 705 is in group 7, the group's
	/// entry ends with id 705.
	/// </summary>
	public static void GetGangSpell(List<UIItemData> lstspell, List<uint> learnSpell, Spell_Learn.SPELL_LEARN_TYPE type)
	{
		lstspell.Clear();
		Dictionary<uint, AttrRandPair> dictionary = new Dictionary<uint, AttrRandPair>();
		foreach (KeyValuePair<uint, Spell_Learn> current in Spell_Learn.mTemplateList)
		{
			if (current.Value.category == 1u && current.Value.spellLearnType == (uint)type && current.Value.spellLevel == 1u)
			{
				AttrRandPair attrRandPair = new AttrRandPair();
				attrRandPair.id = 0u;
				attrRandPair.addValue = current.Value.spellGroup;
				dictionary[current.Value.spellGroup] = attrRandPair;
			}
		}
		for (int i = 0; i < learnSpell.Count; i++)
		{
			uint spellId = learnSpell[i];
			Spell_Learn spell_Learn = null;
			if (Spell_Learn.mTemplateList.TryGetValue(spellId, out spell_Learn) && dictionary.ContainsKey(spell_Learn.spellGroup))
			{
				AttrRandPair attrRandPair2 = new AttrRandPair();
				attrRandPair2.id = spellId;
				dictionary[spell_Learn.spellGroup] = attrRandPair2;
			}
		}
		foreach (KeyValuePair<uint, AttrRandPair> entry in dictionary)
		{
			lstspell.Add(entry.Value);
		}
	}

	public uint ReadGangMember(NetPacket pack)
	{
		uint playerId = 0u;
		pack.Read(out playerId);
		GangMember gangMember = null;
		bool known = this.m_members.TryGetValue(playerId, out gangMember);
		// An existing member object is reused, so references held elsewhere see the updated
		// values; otherwise a new one is created and added at the end.
		if (gangMember == null)
		{
			gangMember = new GangMember();
		}
		gangMember.playerId = playerId;
		pack.Read(out gangMember.playerName);
		pack.Read(out gangMember.title);
		pack.Read(out gangMember.contribute);
		pack.Read(out gangMember.joinTime);
		pack.Read(out gangMember.isOnline);
		pack.Read(out gangMember.level);
		pack.Read(out gangMember.cls);
		pack.Read(out gangMember.lastFighting);
		// lastOnlineTime is present on the wire only for offline members, so this read must stay
		// conditional or every later field would shift.
		if (!gangMember.isOnline)
		{
			pack.Read(out gangMember.lastOnlineTime);
		}
		if (!known)
		{
			this.m_members.Add(playerId, gangMember);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATE_NOTLIMIT);
		return playerId;
	}

	/// <summary>
	/// The message type decides which fields follow and which localized template formats them.
	/// Types the switch does not cover read nothing more and produce no text.
	/// </summary>
	public void ProcessGangMsg(NetPacket pack)
	{
		uint msgType;
		pack.Read(out msgType);
		string text = null;
		switch (msgType)
		{
		case 0u:
		{
			string format;
			pack.Read(out format);
			string str;
			pack.Read(out str);
			text = string.Format(DataManager.GetStringLangById(400000684u), format, str);
			break;
		}
		case 1u:
		{
			string format2;
			pack.Read(out format2);
			string str2;
			pack.Read(out str2);
			text = string.Format(DataManager.GetStringLangById(400000685u), format2, str2);
			break;
		}
		case 2u:
		{
			string format3;
			pack.Read(out format3);
			text = string.Format(DataManager.GetStringLangById(400000686u), format3);
			break;
		}
		case 3u:
		{
			string str3;
			pack.Read(out str3);
			string str4;
			pack.Read(out str4);
			text = string.Format(DataManager.GetStringLangById(400000687u), str3, str4);
			break;
		}
		case 4u:
		{
			bool flag;
			pack.Read(out flag);
			string str5;
			pack.Read(out str5);
			string str6;
			pack.Read(out str6);
			byte value;
			pack.Read(out value);
			// The flag chooses between two templates; the byte is shown as a title name.
			text = string.Empty;
			if (flag)
			{
				text = string.Format(DataManager.GetStringLangById(400000688u), str5, str6, DataManager.GetTitleName((GANG_TITLE_TYPE)value));
			}
			else
			{
				text = string.Format(DataManager.GetStringLangById(400000689u), str5, str6, DataManager.GetTitleName((GANG_TITLE_TYPE)value));
			}
			break;
		}
		case 5u:
		{
			string oldMastername;
			pack.Read(out oldMastername);
			string mastername;
			pack.Read(out mastername);
			// Besides producing text, a master change updates the stored master name and raises a
			// gang info event.
			Hero.MyHero.m_gang.m_gangInfo.mastername = mastername;
			MPEventManager.Instance.AddNewEvent(MPETypes.GANG_INFO);
			text = string.Format(DataManager.GetStringLangById(40000101u), mastername);
			break;
		}
		case 6u:
		{
			string format4;
			pack.Read(out format4);
			uint num2;
			pack.Read(out num2);
			text = string.Format(DataManager.GetStringLangById(97100391u), format4, num2);
			break;
		}
		case 7u:
		{
			// Donation notices produce no text, so nothing is logged or shown; each listed item is
			// added to the donate slots.
			uint num3;
			pack.Read(out num3);
			string str7;
			pack.Read(out str7);
			byte itemCount;
			pack.Read(out itemCount);
			for (int i = 0; i < (int)itemCount; i++)
			{
				uint itemId;
				pack.Read(out itemId);
				uint itemNum;
				pack.Read(out itemNum);
				this.AddGangDonateItem(itemId, itemNum);
			}
			break;
		}
		case 8u:
		{
			byte b2;
			pack.Read(out b2);
			string playerName;
			pack.Read(out playerName);
			text = string.Format(DataManager.GetStringLangById(98324043u), playerName, b2);
			break;
		}
		case 9u:
		{
			string playerName2;
			pack.Read(out playerName2);
			text = string.Format(DataManager.GetStringLangById(520000680u), playerName2);
			break;
		}
		}
		if (!string.IsNullOrEmpty(text))
		{
			this.m_GangMsg.Add(text);
			// Trims from the front to keep the newest 30. For example, 31 entries lose the oldest
			// 1.
			if (this.m_GangMsg.Count > 30)
			{
				this.m_GangMsg.RemoveRange(0, this.m_GangMsg.Count - 30);
			}
			// Type 6 notices go to chat channel 6, and all other notices go to channel 4.
			if (msgType == 6u)
			{
				this.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage(6, string.Empty, 0uL, text, 0uL, 0, null, 0u, 0u);
			}
			else
			{
				this.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage(4, string.Empty, 0uL, text, 0uL, 0, null, 0u, 0u);
			}
			MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MSG);
		}
	}

	/// <summary>
	/// True when a level config exists for the current level of building 0.
	/// </summary>
	public bool CanGangLevelUp()
	{
		GangLevelConfig gangLevelConfig = null;
		GangLevelConfig.mTemplateList.TryGetValue((uint)this.m_gangBuild.buildlevel[0], out gangLevelConfig);
		return gangLevelConfig != null;
	}

	public GANG_TITLE_TYPE GetMySelfTitle()
	{
		GangMember gangMember = null;
		// The member key is the low part of the hero's Guid; a hero not found among the members
		// gets TT_NONE.
		if (this.m_members.TryGetValue(ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid), out gangMember))
		{
			return Gang.GetTitle(gangMember.title);
		}
		return GANG_TITLE_TYPE.TT_NONE;
	}

	public int GetGangContribute()
	{
		GangMember gangMember = null;
		if (this.m_members.TryGetValue(ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid), out gangMember))
		{
			return (int)gangMember.contribute;
		}
		return 0;
	}

	public GANG_TITLE_AUTHORITY GetMySelfAutho()
	{
		return Gang.GetTitleAuthority(this.GetMySelfTitle());
	}

	public static GANG_TITLE_TYPE GetTitle(byte title)
	{
		return (GANG_TITLE_TYPE)title;
	}

	/// <summary>
	/// Titles other than master and submaster, including TT_NONE, get member authority.
	/// </summary>
	public static GANG_TITLE_AUTHORITY GetTitleAuthority(GANG_TITLE_TYPE title)
	{
		switch (title)
		{
		case GANG_TITLE_TYPE.TT_MASTER:
			return GANG_TITLE_AUTHORITY.TA_MASTER;
		case GANG_TITLE_TYPE.TT_SUBMASTER:
			return GANG_TITLE_AUTHORITY.TA_SUBMASTER;
		case GANG_TITLE_TYPE.TT_MEMBER:
			return GANG_TITLE_AUTHORITY.TA_MEMBER;
		default:
			return GANG_TITLE_AUTHORITY.TA_MEMBER;
		}
	}

	/// <summary>
	/// Seat limits per title: 1 master, 3 submasters, and 400 for members or any other title.
	/// </summary>
	public static uint GetTitleMaxNum(GANG_TITLE_TYPE title)
	{
		switch (title)
		{
		case GANG_TITLE_TYPE.TT_MASTER:
			return 1u;
		case GANG_TITLE_TYPE.TT_SUBMASTER:
			return 3u;
		case GANG_TITLE_TYPE.TT_MEMBER:
			return 400u;
		default:
			return 400u;
		}
	}

	public void AddApplyPlayer(GangAddItem item, bool isRefresh)
	{
		// A request whose reqAddId is already listed is ignored, and so are its events.
		foreach (GangAddItem current in this.gangApplyList)
		{
			if (current.reqAddId == item.reqAddId)
			{
				return;
			}
		}
		this.gangApplyList.Add(item);
		// Only refreshing adds raise the UI events and set the chat gang-info flag.
		if (isRefresh)
		{
			MPEventManager.Instance.AddNewEvent(MPETypes.GANG_AUTO_ADD);
			ChatMiniForm.Instance.m_haveGangInfo = true;
			MPEventManager.Instance.AddNewEvent(MPETypes.NEW_MSG);
		}
	}

	public void RemoveApplyPlayer(uint playerId)
	{
		foreach (GangAddItem current in this.gangApplyList)
		{
			if (current.reqAddId == playerId)
			{
				// Breaking right after Remove stops the foreach before it touches the changed
				// list.
				this.gangApplyList.Remove(current);
				MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MSG_INVITE);
				break;
			}
		}
	}

	/// <summary>
	/// Adds to the stack with the same itemId in the last five slots. If there is none, the item
	/// goes into the first empty slot there. When all five slots hold other items, the donation is
	/// not stored.
	/// </summary>
	public void AddGangDonateItem(uint itemId, uint itemNum)
	{
		bool found = false;
		for (int i = GangItem.MAX_GANG_ITEMS - 5; i < GangItem.MAX_GANG_ITEMS; i++)
		{
			if (this.m_gangItems[i] != null && this.m_gangItems[i].itemId == itemId)
			{
				this.m_gangItems[i].itemNum += itemNum;
				found = true;
				break;
			}
		}
		if (!found)
		{
			for (int j = GangItem.MAX_GANG_ITEMS - 5; j < GangItem.MAX_GANG_ITEMS; j++)
			{
				if (this.m_gangItems[j] == null)
				{
					this.m_gangItems[j] = new GangItem();
					this.m_gangItems[j].itemId = itemId;
					this.m_gangItems[j].itemNum = itemNum;
					// slotId records the array index so the item knows its own slot.
					this.m_gangItems[j].slotId = (uint)j;
					break;
				}
			}
		}
	}

	public uint GetItemCount(uint itemId)
	{
		for (int i = GangItem.MAX_GANG_ITEMS - 5; i < GangItem.MAX_GANG_ITEMS; i++)
		{
			if (this.m_gangItems[i] != null && this.m_gangItems[i].itemId == itemId)
			{
				return this.m_gangItems[i].itemNum;
			}
		}
		return 0u;
	}

	/// <summary>
	/// Works like AddGangDonateItem, but overwrites the count instead of adding to it.
	/// </summary>
	public void SetItemCount(uint itemId, uint itemNum)
	{
		bool found = false;
		for (int i = GangItem.MAX_GANG_ITEMS - 5; i < GangItem.MAX_GANG_ITEMS; i++)
		{
			if (this.m_gangItems[i] != null && this.m_gangItems[i].itemId == itemId)
			{
				this.m_gangItems[i].itemNum = itemNum;
				found = true;
				break;
			}
		}
		if (!found)
		{
			for (int j = GangItem.MAX_GANG_ITEMS - 5; j < GangItem.MAX_GANG_ITEMS; j++)
			{
				if (this.m_gangItems[j] == null)
				{
					this.m_gangItems[j] = new GangItem();
					this.m_gangItems[j].itemId = itemId;
					this.m_gangItems[j].itemNum = itemNum;
					this.m_gangItems[j].slotId = (uint)j;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sum of every member's lastFighting, held in a uint.
	/// </summary>
	public uint GetFight()
	{
		uint total = 0u;
		foreach (KeyValuePair<uint, GangMember> current in this.m_members)
		{
			total += current.Value.lastFighting;
		}
		return total;
	}

	public bool HasPlayer(uint playerId)
	{
		return this.m_members.ContainsKey(playerId);
	}

	public int GetMemberCount()
	{
		return this.m_members.Count;
	}

	/// <summary>
	/// Member cap: the gang's extAddNum plus the first parameter of building 0's level config.
	/// </summary>
	public int GetLimitMaxNum()
	{
		return this.m_gangInfo.extAddNum + (int)this.m_gangBuild.buildlevelConfig[0].param[0];
	}

	public int GetOnlineNum()
	{
		int onlineCount = 0;
		using (Dictionary<uint, GangMember>.Enumerator enumerator = this.m_members.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				onlineCount += (enumerator.Current.Value.isOnline ? 1 : 0);
			}
		}
		return onlineCount;
	}
}
