/*
 * Builds the server's object packets by hand and replays them through Client.Receive, then checks
 * the spawned controllers found by guid in AppGame. Spawn writes the shared header and value block
 * and delegates the type-specific tail to SpawnCreature or SpawnPlayer. Remove deletes a unit and
 * asserts that it is gone. The tests cover values and death, path moves, target cycling, another
 * player's walk and stun, and cooldown, aura and quest-button handling.
 */
using System;
using UnityEngine;
using Xunit;
using ZalleVik;

// Units spawned from the server's create packet, their values, moves and damage.
public class UnitRuntimeTests
{
    public const uint Wolf = 1001;
    /// <summary>
    /// Incremented before each spawn and never reset, so every unit in the run gets a fresh guid
    /// and leftover units cannot collide with new ones.
    /// </summary>
    static uint s_NextId = 900000;

    // A creature of the shipped creature_prototype table, as GameSession.HandleObjectCreate reads it.
    public static CreatureController SpawnCreature(Vector3 position, uint hp, uint proto = Wolf)
    {
        // After the shared fields the creature tail holds the template id and then two zeros. Only
        // the template id is checked, against m_templateId.
        return (CreatureController)Spawn(ObjectDef.OBJECT_TYPE.TYPE_CREATURE, position, hp, p =>
        {
            p.Write(proto);
            p.Write(0);
            p.Write((uint)0);
        });
    }

    // Another player: name, title, stand state, current title, gang id, name and icon, global
    // gang id, team and route flags.
    internal static PlayerController SpawnPlayer(Vector3 position, uint title = 0)
    {
        // The player's hp argument is fixed at 100 and its max HP is always 100.
        return (PlayerController)Spawn(ObjectDef.OBJECT_TYPE.TYPE_PLAYER, position, 100, p =>
        {
            p.Write("Passer");
            p.Write(string.Empty);
            p.Write((uint)0);
            p.Write(title);
            p.Write((uint)0);
            p.Write(string.Empty);
            p.Write((byte)0);
            p.Write((uint)0);
            p.Write((uint)0);
            p.Write(false);
            p.Write(false);
        });
    }

    static LocatableController Spawn(ObjectDef.OBJECT_TYPE type, Vector3 position, uint hp, Action<NetPacket> tail)
    {
        // EnterWorld runs first so there is a world for the object to be added to. The writes
        // below must follow the reader's order exactly.
        Client.EnterWorld();
        ulong guid = ObjectDef.MAKE_GUID((ulong)type, ++s_NextId);
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_CREATE_OBJECT);
        p.Write(guid);
        p.Write(position);
        p.Write(0f);
        p.Write((ulong)0);
        // Max HP is always written as 100, whatever hp is given.
        WriteValues(p, hp, 100);
        p.Write(false);
        p.Write(false);
        p.Write(0);
        p.Write((uint)0);
        p.Write((uint)0);
        tail(p);
        Client.Receive(p);
        // GetGameObject returns null when the packet was not read into a unit, which the assert
        // reports by name.
        LocatableController spawned = AppGame.Instance.GetGameObject(guid);
        Assert.True(spawned != null, "the unit was not spawned");
        return spawned;
    }

    // The value block: field count, a bit mask, then the value of each set bit (HP 5, max HP 41).
    static void WriteValues(NetPacket p, uint hp, uint maxHp)
    {
        // Forty-two fields need six mask bytes, because 42 / 8 rounds up to 6. Bit 5 sits in byte
        // 0, and bit 41 is byte 5, bit 1 (5 × 8 + 1 = 41).
        p.Write((ushort)42);
        byte[] mask = new byte[6];
        mask[0] = 1 << 5;
        mask[5] = 1 << 1;
        for (int i = 0; i < mask.Length; i++)
        {
            p.Write(mask[i]);
        }
        // The values follow in ascending bit order, so HP (bit 5) precedes max HP (bit 41).
        p.Write(hp);
        p.Write(maxHp);
    }

    public static void Remove(LocatableController unit)
    {
        ulong guid = unit._locatable.Guid;
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_REMOVE_OBJECT);
        p.Write(guid);
        Client.Receive(p);
        Assert.Null(AppGame.Instance.GetGameObject(guid));
    }

    [Fact]
    public void ACreatePacketSpawnsACreatureWithItsTemplateAndValues()
    {
        CreatureController wolf = SpawnCreature(new Vector3(2, 0, 3), 80);
        Creature creature = wolf.m_Creature;
        Assert.Equal(new Vector3(2, 0, 3), wolf.transform.position);
        Assert.Equal(80u, creature.HP);
        Assert.Equal(100u, creature.MaxHP);
        Assert.Equal(Wolf, creature.m_templateId);
        Assert.NotNull(creature.m_CreatureProto);
        Assert.False(wolf.IsDead());
        Remove(wolf);
    }

    [Fact]
    public void APositionUpdateSnapsOrWalksTheUnitAlongItsPath()
    {
        CreatureController wolf = SpawnCreature(Vector3.zero, 100);
        NetPacket snap = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_OBJECT_UPDATE_POSITION);
        snap.Write(wolf.m_Creature.Guid);
        snap.Write(new Vector3(5, 0, 5));
        snap.Write(0f);
        // Mode byte 0 places the unit at the given point at once.
        snap.Write((byte)0);
        Client.Receive(snap);
        Assert.Equal(new Vector3(5, 0, 5), wolf.transform.position);

        NetPacket walk = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_OBJECT_UPDATE_POSITION);
        walk.Write(wolf.m_Creature.Guid);
        walk.Write(new Vector3(5, 0, 5));
        walk.Write(0f);
        // Byte 2 is followed by two points and then 10f. The wolf walks (5,0,7) and then (8,0,7),
        // and the last point is where it must end.
        walk.Write((byte)2);
        walk.Write(new Vector3(5, 0, 7));
        walk.Write(new Vector3(8, 0, 7));
        walk.Write(10f);
        Client.Receive(walk);
        Assert.False(wolf.m_PathMoveComponent.IsMoveToTargetFinished);
        // The walk must finish within 5 seconds of run time. The position is then compared within
        // 0.01, because movement ends on floats.
        Assert.True(Client.RunUntil(() => wolf.m_PathMoveComponent.IsMoveToTargetFinished, 5), "the walk did not end");
        Assert.True(Vector3.Distance(new Vector3(8, 0, 7), wolf.transform.position) < 0.01f, wolf.transform.position.ToString());
        Remove(wolf);
    }

    [Fact]
    public void DamageAndValueUpdatesSetHpAndAFinalHitKills()
    {
        CreatureController wolf = SpawnCreature(new Vector3(1, 0, 1), 100);
        ulong guid = wolf.m_Creature.Guid;
        // The damage log's final HP, 40, is what the unit takes, not 100 − 60.
        Client.Receive(Hit(guid, -60, 40));
        Assert.Equal(40u, wolf.m_Creature.HP);

        NetPacket update = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_VALUE_UPDATE);
        update.Write(guid);
        WriteValues(update, 25, 100);
        Client.Receive(update);
        Assert.Equal(25u, wolf.m_Creature.HP);
        Assert.False(wolf.IsDead());

        // A final HP of 0 both sets HP and marks the wolf dead.
        Client.Receive(Hit(guid, -25, 0));
        Assert.Equal(0u, wolf.m_Creature.HP);
        Assert.True(wolf.IsDead());
        Remove(wolf);
    }

    // An NPC is no foe. The main view's target button, with only Elder Rowan next to the
    // hero, puts no head on him; a wolf the server spawns beyond him gets the head.
    [Fact]
    public void TheTargetButtonPassesNpcsByAndPicksTheCreature()
    {
        NpcTests.SpawnElder();
        CreatureController wolf = null;
        try
        {
            Client.Click("MainView/OnClickSwitchTarget");
            Client.Frames(1);
            Assert.DoesNotContain("SecondHead/Name: Elder Rowan", Client.Screen());
            // The wolf is spawned at (3,0,3) from the hero, about 4.24 away, which is farther than
            // the Elder.
            wolf = SpawnCreature(Hero.MyHero.Controller.PositionReal + new Vector3(3, 0, 3), 100);
            Client.Click("MainView/OnClickSwitchTarget");
            Client.Frames(1);
            Client.Shows("MainView/SecondHead/Name: Wolf");
        }
        finally
        {
            // The button's next tap starts again at the nearest target.
            MainView.Instance.swithIndex = 0;
            // Both units are removed even after a failed assert. The wolf is null when its spawn
            // threw first.
            Remove(AppGame.Instance.GetGameObject(NpcTests.Elder));
            if (wolf != null)
            {
                Remove(wolf);
            }
        }
    }

    // SpellHandler's damage log: the hero hits the unit.
    internal static NetPacket Hit(ulong defender, int damage, int finalHp)
    {
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_SPELL_LOG);
        p.Write(Hero.MyHero.Guid);
        p.Write(defender);
        p.Write((uint)0);
        p.Write((uint)0);
        p.Write(damage);
        p.Write(finalHp);
        // The log is attacker, defender, two zeros, damage, final HP, then a trailing zero. Only
        // damage and final HP vary.
        p.Write(0);
        return p;
    }

    // MovementHandler's notices of another player's walk: its start with the path, then its end. His
    // stun holds him alone: the hero, mounted, is not taken off his mount.
    [Fact]
    public void AnotherPlayersWalkFollowsItsPathAndItsEndSnapsIt()
    {
        PlayerController passer = SpawnPlayer(Vector3.zero);
        Assert.Equal("Passer", passer._locatable.Name);
        // Movement notices name the player by the low part of his guid, not the full guid.
        uint id = passer._locatable.GuidLow;
        NetPacket begin = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_PATH_BEGIN_NOTIFY);
        begin.Write(id);
        begin.Write(Vector3.zero);
        begin.Write((byte)1);
        begin.Write(new Vector3(4, 0, 0));
        // The begin notice gives the start, a count of 1, the single point (4,0,0), and then a
        // uint 1.
        begin.Write((uint)1);
        Client.Receive(begin);
        Assert.True(Client.RunUntil(() => passer.m_PathMoveComponent.IsMoveToTargetFinished, 5), "the walk did not end");
        Assert.True(Vector3.Distance(new Vector3(4, 0, 0), passer.PositionReal) < 0.01f, passer.PositionReal.ToString());

        NetPacket end = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_GC_PLAYER_MOVE_BY_PATH_END_NOTIFY);
        end.Write(id);
        end.Write(new Vector3(6, 0, 1));
        Client.Receive(end);
        // The end notice snaps him to its point even though the walk had ended at (4,0,0).
        Assert.Equal(new Vector3(6, 0, 1), passer.PositionReal);

        // Twenty-four fields take three mask bytes. 0x80 in the third byte sets bit 23, whose
        // value 1 mounts the hero and is set back to 0 at the end.
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)24, (byte)0, (byte)0, (byte)0x80, 1));
        // Lines containing "(739) " are counted before and after the stun, and the two counts must
        // match.
        int dismounts = Client.Count("(739) ");
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_STUN_START, passer.MyGuid, 1000u);
        Assert.Equal(STATE_ID.ACTION_STATE_STUN, passer.m_AnimationComponent.GetCurState());
        Assert.Equal(dismounts, Client.Count("(739) "));
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_STUN_END, passer.MyGuid);
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)24, (byte)0, (byte)0, (byte)0x80, 0));
        Remove(passer);
    }

    // SpellHandler's cooldown: kind, category, what remains, the whole time, the spell; the
    // cooldown runs from what remains and ends by itself.
    [Fact]
    public void ASpellCooldownStartsFromWhatRemainsAndEnds()
    {
        Client.EnterWorld();
        NetPacket p = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_SPELL_COOLDOWN);
        p.Write((uint)CooldownTypes.COOLDOWN_TYPE_SPELL);
        p.Write((uint)0);
        // 600 remain of a whole of 1000, so 1000 − 600 = 400 has already passed. The range up to
        // 500 allows for time elapsed before the check.
        p.Write((uint)600);
        p.Write((uint)1000);
        p.Write((uint)77);
        p.Write((uint)0);
        Client.Receive(p);
        CoolDown cd;
        Assert.True(CoolDownMgr.Instance.GetCoolDownSpell(77, out cd));
        Assert.Equal(1000u, cd.m_nTime);
        Assert.InRange(cd.m_nDeltaTime, 400u, 500u);
        // The cooldown ends by itself within 5 seconds of run time, with no further packet.
        Assert.True(Client.RunUntil(() => !CoolDownMgr.Instance.GetCoolDownSpell(77, out cd), 5), "the cooldown did not end");
    }

    // An aura on the hero (SpellHandler 501: target, caster, slot, group, spell, visual, visible,
    // effect, attach point) shows its spell_effect buff's icon among the main view's buff icons, and
    // in the buff list; 504 takes both off.
    [Fact]
    public void AnAurasBuffShowsInTheBuffListUntilItIsTakenOff()
    {
        Client.EnterWorld();
        ulong hero = Hero.MyHero.Guid;
        Packets.Receive(GAME_OPCODE.SMSG_AURA_ADD, hero, hero, 1u, 0u, 97002u, 0u, true, 9700201u, 0u);
        UIItemGrid icons = MainView.Instance._buffMainInfo.selfBuffGrid;
        // Only active BuffSlots are scanned, because GetComponentsInChildren(false) skips inactive
        // ones, so a hidden slot with the icon does not count.
        Func<bool> shown = () => Array.Exists(icons.GetComponentsInChildren<BuffSlot>(false), b => b.sp_icon.spriteName == "skill_mending_light");
        Assert.True(Client.RunUntil(shown, 2), "the buff's icon does not show");
        Client.Click("MainView/OnClickBuff");
        Client.Shows("MainView/buffGridDes/1000/bf_name: Mending", "MainView/buffGridDes/1000/bf_des: Heals a little every second.");
        // The removal names the aura by spell 97002 and slot 1, matching the add.
        Packets.Receive(GAME_OPCODE.SMSG_AURA_REMOVE, 0UL, hero, 97002u, 1u);
        Assert.True(Client.RunUntil(() => !shown(), 2), "the buff's icon stays");
        Assert.DoesNotContain("Mending", Client.Screen());
    }

    [Fact]
    public void AQuestItemsCastButtonShowsUntilTheHeroRevives()
    {
        Client.EnterWorld();
        // The hero starts revived, so the later revive is what hides the button.
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_REVIVE, Hero.MyHero.Guid, 0f, 0f, 0f, 0f, 100, 0);
        Client.Receive(QuestTests.Accept(1002, 1));
        Packets.Receive(NetPacketType.SER_SHOW_QUEST_ITEM, true, 1002u, 0u, 0UL);
        CastbarForm bar = Client.Form<CastbarForm>("CastbarForm");
        Assert.True(bar._QuestSpell.activeSelf);
        // The bar holds the hero's own log for quest 1002, not a copy.
        Assert.Same(Hero.MyHero.GetQuestLogById(1002), bar.GetShowQuestLog());
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_REVIVE, Hero.MyHero.Guid, 0f, 0f, 0f, 0f, 100, 0);
        Assert.False(bar._QuestSpell.activeSelf);
        Assert.False(bar.IsShow());
        // The server's hide for the target it showed the button for takes the button away too.
        Packets.Receive(NetPacketType.SER_SHOW_QUEST_ITEM, true, 1002u, 0u, 77UL);
        Assert.True(bar._QuestSpell.activeSelf);
        // The hide carries the same target 77 as the show, and the button goes away.
        Packets.Receive(NetPacketType.SER_SHOW_QUEST_ITEM, false, 1002u, 0u, 77UL);
        Assert.False(bar._QuestSpell.activeSelf);
        QuestTests.Drop(1002);
    }
}
