// Stand-in for the game server: the game session of src/GameSession.cs and src/CharacterHandler.cs. It answers
// the pings and the hello, the game-server login, the character list, character creation and character
// selection, which enters the start map with the player's hero, its main quest and the map's NPCs, the entry
// to a guild's map with the NPCs there, and the quest list asked of an NPC. Opcode numbers are the client's own (src/GAME_OPCODE.cs, src/Command.cs),
// compiled in by link.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class GameService : Service
{
    // The map a character enters: an id of the client's map_info table.
    public const ushort START_MAP = 1;
    // The guild's own map (map type 5), one instance a guild.
    public const ushort GANG_MAP = 8;

    // src/GameDefineProtocolMsg.cs, LoginError: LOGIN_SUCCESS, LOGIN_ERROR_CHARACTER_NOT_EXSIT, LOGIN_ERROR.
    private const uint LOGIN_SUCCESS = 100;
    private const uint LOGIN_ERROR_CHARACTER_NOT_EXSIT = 109;
    private const uint LOGIN_ERROR = 113;
    // src/activate_cnt_handler.cs, CharacterError (GameProtoMsg.CREATE_RESULT_*): CharCreateSuccess, CharNameAlreadyExist.
    private const uint CHAR_CREATE_SUCCESS = 300;
    private const uint CHAR_NAME_ALREADY_EXIST = 304;

    // src/Hero.Types.cs, Hero.SelfField.ADVENTURE_CAPTER: the hero's own value of the adventure book's chapters.
    private const uint ADVENTURE_CAPTER = 1;

    private static readonly Dictionary<ushort, string> s_names = OpcodeNames();

    // The body, hair and weapon a new character of each class wears: the client's own table
    // (src/Resources/CSV/hero_create_info.txt, read as src/HeroCreateInfo.cs reads it), copied beside this program.
    private static readonly Dictionary<uint, uint[]> s_looks = ReadLooks();

    // The quests of the client's own quest_prototype table, copied beside this program: of each, the first seven
    // columns (src/QuestPrototype.cs: id, type, minimum level, class, previous quest, next quest, giver).
    private static readonly List<uint[]> s_quests = ReadQuests();

    // The main quest a character holds: the first of the main chain (type 4, QUEST_TYPE_MAIN, with no previous
    // quest). This program keeps no quest progress, so a character holds it each time it enters the map.
    private static readonly uint s_mainQuest = ReadMainQuest();

    // The NPCs of the client's own npc_prototype table (src/NpcPrototype.cs), copied beside this program.
    private class Npc
    {
        public uint Id;
        public int Faction;
        public uint Map;
        public float[] Position = new float[3];
    }

    private static readonly List<Npc> s_npcs = ReadNpcs();

    // GameSession.SendPacket sends these without NetPacket.Verify.
    private static readonly ushort[] s_plain = new ushort[]
    {
        (ushort)GAME_OPCODE.MSG_PING_SERVER,
        (ushort)GAME_OPCODE.CMSG_PLAYER_SYNCED,
        (ushort)GAME_OPCODE.CMSG_ACCOUNT_LOGIN_GS,
        (ushort)GAME_OPCODE.CMSG_QUEST_SP_EXECUTE,
        (ushort)GAME_OPCODE.CMSG_QUEST_READ_SYNC,
        (ushort)GAME_OPCODE.CMSG_PING,
        (ushort)GAME_OPCODE.CMSG_MAP_PING,
        (ushort)GAME_OPCODE.CMSG_HELLO_SERVER,
        (ushort)GAME_OPCODE.CMSG_CREATURE_SCRIPT_END,
        (ushort)GAME_OPCODE.MSG_SEND_ORIGINAL_DAILAGUE,
        (ushort)GAME_OPCODE.CMSG_COMBAT_DATA,
    };

    private Store.Account m_account;
    private Store.Character m_character;

    public GameService(Store store) : base(store)
    {
    }

    public override string Kind
    {
        get { return "game"; }
    }

    // The rows of one of the client's tables copied beside this program (data/) that have at least the columns
    // asked for and a number for their id.
    private static IEnumerable<string[]> Rows(string table, int columns)
    {
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", table)))
        {
            string[] row = line.Split('#');
            uint id;
            if (row.Length >= columns && uint.TryParse(row[0], out id))
                yield return row;
        }
    }

    // HeroCreateInfo's columns: class, name id, name, description id, three ratings, body, hair, weapon, ...
    private static Dictionary<uint, uint[]> ReadLooks()
    {
        Dictionary<uint, uint[]> looks = new Dictionary<uint, uint[]>();
        foreach (string[] row in Rows("hero_create_info.txt", 10))
        {
            uint[] look = new uint[3];
            for (int i = 0; i < 3; i++)
                uint.TryParse(row[7 + i], out look[i]);
            looks[uint.Parse(row[0])] = look;
        }
        return looks;
    }

    private static List<uint[]> ReadQuests()
    {
        List<uint[]> quests = new List<uint[]>();
        foreach (string[] row in Rows("quest_prototype.txt", 7))
        {
            uint[] quest = new uint[7];
            for (int i = 0; i < quest.Length; i++)
                uint.TryParse(row[i], out quest[i]);
            quests.Add(quest);
        }
        return quests;
    }

    private static uint ReadMainQuest()
    {
        foreach (uint[] quest in s_quests)
        {
            if (quest[1] == (uint)QUEST_TYPE.QUEST_TYPE_MAIN && quest[4] == 0)
                return quest[0];
        }
        return 0;
    }

    // NpcPrototype's columns: id, name, name id, type, sub type, faction, model, function name, active, map, x, y, z, ...
    private static List<Npc> ReadNpcs()
    {
        List<Npc> npcs = new List<Npc>();
        foreach (string[] row in Rows("npc_prototype.txt", 13))
        {
            Npc npc = new Npc();
            npc.Id = uint.Parse(row[0]);
            int.TryParse(row[5], out npc.Faction);
            uint.TryParse(row[9], out npc.Map);
            for (int i = 0; i < 3; i++)
                float.TryParse(row[10 + i], NumberStyles.Float, CultureInfo.InvariantCulture, out npc.Position[i]);
            npcs.Add(npc);
        }
        return npcs;
    }

    private static Dictionary<ushort, string> OpcodeNames()
    {
        Dictionary<ushort, string> names = new Dictionary<ushort, string>();
        foreach (string name in Enum.GetNames(typeof(GAME_OPCODE)))
        {
            ushort op = (ushort)(GAME_OPCODE)Enum.Parse(typeof(GAME_OPCODE), name);
            string known;
            names[op] = names.TryGetValue(op, out known) ? known + "/" + name : name;
        }
        foreach (Command op in Enum.GetValues(typeof(Command)))
        {
            if (!names.ContainsKey((ushort)op))
                names[(ushort)op] = op.ToString();
        }
        return names;
    }

    public override string Name(ushort opcode)
    {
        string name;
        return s_names.TryGetValue(opcode, out name) ? name : "?";
    }

    private static Packet Make(GAME_OPCODE opcode)
    {
        return new Packet((ushort)opcode);
    }

    private static Packet Make(Command opcode)
    {
        return new Packet((ushort)opcode);
    }

    private static bool Is(Packet packet, GAME_OPCODE opcode)
    {
        return packet.Opcode == (ushort)opcode;
    }

    private static bool Is(Packet packet, Command opcode)
    {
        return packet.Opcode == (ushort)opcode;
    }

    // Undoes NetPacket.Verify(index): the body and the index byte were xor-ed with the two bytes of
    // (opcode ^ length ^ 51635) and rotated left by 3 bits; 4 check bytes follow.
    protected override Packet Decode(Packet packet)
    {
        if (Array.IndexOf(s_plain, packet.Opcode) >= 0)
            return packet;
        byte[] raw = packet.Body;
        if (raw.Length < 5)
        {
            packet.Note = "(too short for a verified packet) ";
            return packet;
        }
        int length = raw.Length - 4;
        int check = 0;
        for (int i = 0; i < length; i++)
        {
            if (raw[i] % 2 == 1)
                check ^= raw[i];
            else
                check += raw[i];
        }
        byte[] sum = BitConverter.GetBytes(check + 438);
        bool ok = raw[length] == sum[0] && raw[length + 1] == sum[3] && raw[length + 2] == sum[1] && raw[length + 3] == sum[2];

        ushort key = (ushort)(packet.Opcode ^ (ushort)length ^ 51635);
        byte[] plain = new byte[length];
        for (int i = 0; i < length; i++)
        {
            byte b = (byte)((raw[i] >> 3) | (raw[i] << 5));
            plain[i] = (byte)(b ^ (byte)key ^ (byte)(key >> 8));
        }
        byte[] body = new byte[length - 1];
        Buffer.BlockCopy(plain, 0, body, 0, body.Length);
        Packet decoded = new Packet(packet.Opcode, body);
        decoded.Note = "seq=" + plain[length - 1] + (ok ? " " : " (check bytes do not match) ");
        return decoded;
    }

    protected override bool Handle(Connection connection, Packet packet)
    {
        if (Is(packet, GAME_OPCODE.CMSG_PING))
        {
            connection.Send(Make(GAME_OPCODE.SMSG_PONG).PutF32("time", packet.F32("time")));
        }
        else if (Is(packet, GAME_OPCODE.MSG_PING_SERVER))
        {
            connection.Send(Make(GAME_OPCODE.SMSG_MAP_PONG).PutF32("time", packet.F32("time")));
        }
        else if (Is(packet, GAME_OPCODE.CMSG_HELLO_SERVER))
        {
            connection.Send(Make(GAME_OPCODE.SMSG_HELLO_CLIENT)
                .PutStr("outerIp", connection.Remote.Address.ToString())
                .PutU32("outerPort", (uint)connection.Remote.Port)
                .PutU32("serverTime", (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                .PutI32("timeZone", (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds));
        }
        else if (Is(packet, GAME_OPCODE.CMSG_ACCOUNT_LOGIN_GS))
        {
            LoginGS(connection, packet);
        }
        else if (Is(packet, Command.CS_CHARACTER_LISTREQ_ID))
        {
            if (LoggedIn(packet))
                connection.Send(CharacterList());
        }
        else if (Is(packet, Command.CS_CHARACTER_CREATEREQ_ID))
        {
            CreateCharacter(connection, packet);
        }
        else if (Is(packet, Command.CS_COMMON_SELECT_CHARACTER_ID))
        {
            SelectCharacter(connection, packet);
        }
        else if (Is(packet, Command.CS_COMMON_LOADING_FINISHED_ID))
        {
            packet.Field("map", "loaded");
        }
        else if (Is(packet, GAME_OPCODE.CMSG_GANG_ENTER_MAPINSTANCE))
        {
            uint gang = packet.U32("gang");
            packet.Bool("gangInstance");
            if (LoggedIn(packet) && m_character != null)
                connection.Send(EnterMap(GANG_MAP, gang).ToArray());
        }
        else if (Is(packet, GAME_OPCODE.CMSG_QUEST_GET_QUESTS))
        {
            ulong npc = packet.U64("npc");
            packet.U32("quest");
            if (LoggedIn(packet) && m_character != null)
                connection.Send(QuestList(npc));
        }
        else
        {
            return false;
        }
        return true;
    }

    private bool LoggedIn(Packet packet)
    {
        if (m_account == null)
            packet.Field("unanswered", "no game-server login on this connection");
        return m_account != null;
    }

    // CG_LoginGS (src/CG_LoginGS.cs), then the forceLogin flag when the client sets it. An account of the
    // global login is found by its id, or else by its name; the password must match.
    private void LoginGS(Connection connection, Packet packet)
    {
        string username = packet.Str("username");
        string password = packet.Str("password");
        uint accountId = packet.U32("accountID");
        packet.I32("gsLoginId");
        packet.Bool("isReconnection");
        packet.I32("dllVersion");
        if (!packet.AtEnd)
            packet.Bool("forceLogin");

        Store.Account account = accountId != 0 ? m_store.Find(accountId) : m_store.Find(username);
        bool ok = account != null && account.Password == password;
        m_account = ok ? account : null;
        Packet resp = Make(GAME_OPCODE.SMSG_ACCOUNT_LOGIN_GS_RESP).PutU32("code", ok ? LOGIN_SUCCESS : LOGIN_ERROR).PutBool("accIsGm", false);
        if (ok)
            resp.PutBool("autoLogin", false);
        connection.Send(resp);
    }

    // GC_CharacterItem (src/GC_CharacterItem.cs) for each character of the account.
    private Packet CharacterList()
    {
        List<Store.Character> characters = m_store.CharactersOf(m_account);
        Packet list = Make(Command.SC_CHARACTER_LISTRESP_ID).PutU32("count", (uint)characters.Count);
        foreach (Store.Character c in characters)
            list.PutU64("guid", c.Guid).PutStr("name", c.Name).PutU32("cls", c.Cls).PutU32("level", c.Level);
        return list;
    }

    // CharacterHandler.SendCreateCharacter: name, class, race, channel.
    private void CreateCharacter(Connection connection, Packet packet)
    {
        string name = packet.Str("name");
        byte cls = packet.U8("cls");
        packet.U32("race");
        packet.I32("channel");
        if (!LoggedIn(packet))
            return;
        Store.Character character = m_store.Create(m_account, name, cls);
        Packet resp = Make(Command.SC_CHARACTER_CREATERESP_ID);
        if (character == null)
            resp.PutU32("result", CHAR_NAME_ALREADY_EXIST);
        else
            resp.PutU32("result", CHAR_CREATE_SUCCESS).PutU32("index", ObjectDef.GET_LOW_GUID(character.Guid));
        connection.Send(resp);
    }

    // CharacterHandler.SendSelectCharacter: guid, reconnection flag, channel, four device strings, client
    // version. The answer is one multi-pack: the login result with the guid (the client takes it as its
    // hero's), the start of the map (the instance guid: server id, map id, instance id), the hero's
    // object, which the client spawns as its own, the hero's own values: a new character has reached the
    // adventure book's first chapter, its main quest, and the NPCs of the map.
    private void SelectCharacter(Connection connection, Packet packet)
    {
        ulong guid = packet.U64("guid");
        packet.Bool("isReconnection");
        packet.I32("channel");
        for (int i = 0; i < 4; i++)
            packet.Str("device" + i);
        packet.Str("version");
        if (!LoggedIn(packet))
            return;
        Store.Character character = m_store.CharactersOf(m_account).Find(c => c.Guid == guid);
        if (character == null)
        {
            connection.Send(Make(GAME_OPCODE.SMSG_CHARACTER_LOGIN_RESP).PutU32("result", LOGIN_ERROR_CHARACTER_NOT_EXSIT));
            return;
        }
        m_character = character;
        List<Packet> packets = new List<Packet>();
        packets.Add(Make(GAME_OPCODE.SMSG_CHARACTER_LOGIN_RESP).PutU32("result", LOGIN_SUCCESS).PutU64("guid", character.Guid));
        List<Packet> enter = EnterMap(START_MAP, 1);
        packets.Add(enter[0]);
        packets.Add(HeroCreate(character));
        packets.Add(SelfValues(ADVENTURE_CAPTER, 1u));
        packets.Add(MainQuest());
        packets.AddRange(enter.GetRange(1, enter.Count - 1));
        connection.Send(packets.ToArray());
    }

    // The start of a map (the instance guid: server id 1, the map id, the instance id) and the NPCs of the map.
    private static List<Packet> EnterMap(ushort mapId, uint uid)
    {
        ushort sid = 1;
        Packet enter = Make(Command.SC_SEER_ENTERMAP_BEGIN_ID).PutU64("instanceGUID", sid | ((ulong)mapId << 16) | ((ulong)uid << 32));
        enter.Field("sid", sid);
        enter.Field("mapId", mapId);
        enter.Field("uid", uid);
        List<Packet> packets = new List<Packet> { enter };
        foreach (Npc npc in s_npcs)
        {
            if (npc.Map == mapId)
                packets.Add(NpcCreate(npc));
        }
        return packets;
    }

    // GameSession.HandleObjectCreate -> Npc.ReadFromCreatePacket: the guid (the NPC type and the NPC's id, as
    // ObjectDef.MAKE_GUID builds it); Locatable: position, orientation, creator guid, an empty value block; Unit:
    // dead and combat flags, faction, visible and invisible aura counts; Creature: template (the NPC's id), flag
    // and escorted player.
    private static Packet NpcCreate(Npc npc)
    {
        Packet create = Make(GAME_OPCODE.SMSG_CREATE_OBJECT).PutU64("guid", ObjectDef.MAKE_GUID((ulong)ObjectDef.OBJECT_TYPE.TYPE_NPC, npc.Id));
        create.PutF32("x", npc.Position[0]).PutF32("y", npc.Position[1]).PutF32("z", npc.Position[2]).PutF32("orientation", 0f).PutU64("creator", 0);
        PutValues(create, new SortedDictionary<uint, object>());
        create.PutBool("dead", false).PutBool("inCombat", false).PutI32("faction", npc.Faction).PutU32("auras", 0).PutU32("hiddenAuras", 0);
        create.PutU32("template", npc.Id).PutI32("flag", 0).PutU32("escorting", 0);
        return create;
    }

    // QuestHandler.HandleQuestListResp: the NPC's guid, a chat id, the count, then of each quest its status (low
    // byte) and type (from bit 16), and its id. The client reads four at most and takes the first, unless one that
    // the hero holds can be handed in. First come the quests that this NPC gives and the character may take
    // (QMGR_QUEST_AVAILABLE): with no previous quest, as this program keeps no finished ones, for the character's
    // level and class, and neither of the main chain, whose first quest the character holds, nor a guild quest,
    // which the guild's quest board gives to its members; then the character's main quest, in progress. On an
    // offer the client takes the quest, after its accept talk if it has one; on the quest in progress it plays the
    // NPC's talk for it if he ends it and has one, or else opens his dialog with his guide buttons. On an empty
    // list it would only say that there is nothing to do here.
    private Packet QuestList(ulong npc)
    {
        List<uint> entries = new List<uint>();
        foreach (uint[] quest in s_quests)
        {
            if (entries.Count < 6 && quest[6] == ObjectDef.GET_LOW_GUID(npc) && quest[4] == 0 && quest[2] <= m_character.Level
                && (quest[3] == 0 || (quest[3] & m_character.Cls) != 0)
                && quest[1] != (uint)QUEST_TYPE.QUEST_TYPE_MAIN && quest[1] != (uint)QUEST_TYPE.QUEST_TYPE_GANG)
                entries.AddRange(new uint[] { (uint)QUEST_STATUS.QMGR_QUEST_AVAILABLE | quest[1] << 16, quest[0] });
        }
        if (s_mainQuest != 0)
            entries.AddRange(new uint[] { (uint)QUEST_STATUS.QMGR_QUEST_NOT_FINISHED | (uint)QUEST_TYPE.QUEST_TYPE_MAIN << 16, s_mainQuest });
        Packet list = Make(GAME_OPCODE.SMSG_QUEST_ACTIVE_LIST).PutU64("npc", npc).PutI32("chat", 0).PutU8("count", (byte)(entries.Count / 2));
        for (int i = 0; i < entries.Count; i += 2)
            list.PutU32("status", entries[i]).PutU32("quest", entries[i + 1]);
        return list;
    }

    // QuestHandler.HandleQuestAccept -> QuestLog.Init: the quest, its slot in the hero's quest log (the main quest
    // is in slot 0), the time left, the finished flag, the count reached and the guid of the quest's creature.
    private static Packet MainQuest()
    {
        return Make(GAME_OPCODE.SMSG_QUEST_ACCEPT_QUEST).PutU32("quest", s_mainQuest).PutU32("slot", 0).PutU32("timeLeft", 0)
            .PutU8("finished", 0).PutU32("count", 0).PutU32("creature", 0);
    }

    // GameSession.HandleObjectCreate -> Player.ReadFromCreatePacket: the guid; Locatable: position,
    // orientation, creator guid, value block; Unit: dead and combat flags, faction, visible and invisible
    // aura counts; Player: name, title, stand state, current title, gang id, gang name, gang icon, global
    // gang id (server, gang), team flag, route flag. The values hold the class and the looks of that class.
    private static Packet HeroCreate(Store.Character character)
    {
        Packet create = Make(GAME_OPCODE.SMSG_CREATE_OBJECT).PutU64("guid", character.Guid);
        // A step off the map's origin, which the client takes for no combat spot (PlayerAIController.CombatPosition).
        create.PutF32(null, 0f).PutF32(null, 0f).PutF32(null, -1f).PutF32(null, 0f);
        create.Field("position", "(0,0,-1)");
        create.PutU64("creator", 0);

        SortedDictionary<uint, object> values = new SortedDictionary<uint, object>();
        values[(uint)HeroField.eAttrField_PLAYER_CLASS] = character.Cls;
        uint[] look;
        if (s_looks.TryGetValue(character.Cls, out look))
        {
            values[(uint)UNIT_FIELDS.INT_BODY_ID] = look[0];
            values[(uint)UNIT_FIELDS.INT_HAIR_ID] = look[1];
            values[(uint)UNIT_FIELDS.INT_WEAPON_ID] = look[2];
        }
        values[(uint)ObjectDef.UnitField.OBJ_INT_LEVEL] = character.Level;
        values[(uint)ObjectDef.UnitField.OBJ_UINT_CURRENT_HP] = 100u;
        values[(uint)ObjectDef.UnitField.OBJ_UINT_MAX_HP] = 100u;
        values[(uint)ObjectDef.UnitField.OBJ_UINT_F_SPEED] = 6f;
        PutValues(create, values);

        create.PutBool("dead", false).PutBool("inCombat", false).PutI32("faction", 0).PutU32("auras", 0).PutU32("hiddenAuras", 0);
        create.PutStr("name", character.Name).PutStr("title", string.Empty).PutU32("standState", 0).PutU32("currTitle", 0);
        create.PutU32("gangId", 0).PutStr("gangName", string.Empty).PutU8("gangIcon", 0).PutU32("gangGsId", 0).PutU32("globalGangId", 0);
        create.PutBool("inTeam", false).PutBool("route", false);
        return create;
    }

    // GameSession.HandleObjectSelfValueUpdate: the hero's own value block.
    private static Packet SelfValues(uint index, uint value)
    {
        SortedDictionary<uint, object> values = new SortedDictionary<uint, object>();
        values[index] = value;
        Packet self = Make(GAME_OPCODE.SMSG_SELF_VALUE_UPDATE);
        PutValues(self, values);
        return self;
    }

    // BitMaskObject.LoadUpdateValueFromPacket: the field count, a mask of that many bits (low bit first), then
    // the 32-bit value of each set bit in ascending order; a float field holds the bits of the float.
    private static void PutValues(Packet packet, SortedDictionary<uint, object> values)
    {
        uint count = 0;
        foreach (uint index in values.Keys)
            count = Math.Max(count, index + 1);
        byte[] mask = new byte[(count + 7) / 8];
        foreach (uint index in values.Keys)
            mask[index >> 3] |= (byte)(1 << (int)(index & 7));
        packet.PutU16(null, (ushort)count).PutBytes(mask);
        List<string> text = new List<string>();
        foreach (KeyValuePair<uint, object> pair in values)
        {
            if (pair.Value is float)
                packet.PutF32(null, (float)pair.Value);
            else
                packet.PutU32(null, (uint)pair.Value);
            text.Add(pair.Key + ":" + pair.Value);
        }
        packet.Field("values", "{" + string.Join(",", text.ToArray()) + "}");
    }
}
