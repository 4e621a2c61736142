using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The main view: its skill bar, the target's head, the auto-fight button and the units' plates.
public class MainViewTests
{
    // What the engine logs (Debug writes to the console) while the action runs.
    internal static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    // The server's equipped skills (520): each cell of the bar casts the skill of its own slot. The
    // target button picks the nearest unit, a guild boss's golem, whose head shows the boss bar with its
    // segment count, then a wolf, whose head shows its name and no boss bar until the wolf leaves. A
    // shield pops its number over the hero's head. The auto-fight button's label follows each switch, and
    // auto-fight strikes where the hero enters the world, with a melee attack range too.
    [Fact]
    public void EachSkillCellCastsItsOwnSlotTheTargetButtonShowsTheTargetsHeadAndAutoFightStrikesWhereTheHeroEnters()
    {
        Client.EnterWorld();
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP, Hero.MyHero.Guid, (byte)2, 97002, 97001));
        string cell = "MainView/spellGroupObj/SpellForm/inheritSpellCell/";
        int casts = Client.Count("CMSG_SPELL_CAST(");
        Client.Click(cell + "OnClickPress");
        Client.Click(cell + "OnRelease");
        Client.Sent("CMSG_SPELL_CAST(", casts);
        Assert.Contains(Packets.Hex(97001), Client.Last("CMSG_SPELL_CAST("));
        // The server's finish ends the cast, so the base attack of the tests after this one goes out.
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97001u);

        // The guild boss's moss golem (gang_boss_config's first boss), the nearest, then a wolf.
        CreatureController golem = UnitRuntimeTests.SpawnCreature(Hero.MyHero.Controller.PositionReal + new Vector3(0.5f, 0, 0), 100, 7201);
        CreatureController wolf = UnitRuntimeTests.SpawnCreature(Hero.MyHero.Controller.PositionReal + new Vector3(1, 0, 0), 60);
        try
        {
            // The golem's head shows the boss bar: eight segments at full HP, four once a hit leaves 40
            // of its 100.
            Client.Click("MainView/OnClickSwitchTarget");
            Client.Frames(1);
            Client.Shows("lblBossName: [Boss] Moss Golem", "bossBloodNum: x8");
            Client.Receive(UnitRuntimeTests.Hit(golem.MyGuid, -60, 40));
            Client.Shows("bossBloodNum: x4");

            // The head's boss bar has its colours and widgets, so the switch throws nothing, the wolf
            // wears the selection ring and the boss bar, with its segment count and the golem's name,
            // is hidden for a common creature.
            Assert.DoesNotContain("Exception", Logged(() => Client.Click("MainView/OnClickSwitchTarget")));
            Client.Frames(1);
            Client.Shows("MainView/SecondHead/Name: Wolf");
            Assert.Contains("sfx_select", wolf.GetComponentsInChildren<EffectProxy>().Select(e => e.effectName));
            Assert.False(SecondHeadForm.Instance._bossBloodInfo.m_BossBlood.gameObject.activeSelf);
            Assert.DoesNotContain("bossBloodNum", Client.Screen());
            // The wounded wolf's HP bar on the head: 60 of its 100.
            Assert.Equal(0.6f, SecondHeadForm.Instance.Hp.value, 3);

            // The wolf's plate: its name, and its HP bar once a hit takes 20 of its 60.
            UnitIcon plate = UnitIcon2DManager.Instance.GetUnitIcon(wolf.MyGuid);
            Client.Shows("UnitIcon2DView/" + plate.transform.parent.name + "/" + plate.name + "/m_TextMesh: Lv 0 Wolf");
            Client.Receive(UnitRuntimeTests.Hit(wolf.MyGuid, -20, 40));
            Assert.True(plate.m_sliderHp.gameObject.activeSelf);
            Assert.Equal(0.4f, plate.m_sliderHp.value, 3);

            // Healed while the wolf is the target, the golem fills his top segment when he is picked again.
            Client.Receive(UnitRuntimeTests.Hit(golem.MyGuid, 60, 100));
            Client.Click("MainView/OnClickSwitchTarget");
            Client.Frames(1);
            Client.Shows("bossBloodNum: x8");
            Assert.Equal(1f, SecondHeadForm.Instance._bossBloodInfo.m_BossBlood.value, 3);
        }
        finally
        {
            UnitRuntimeTests.Remove(golem);
            UnitRuntimeTests.Remove(wolf);
        }
        Assert.Null(UnitIcon2DManager.Instance.GetUnitIcon(wolf.MyGuid));
        // The head lets go of the wolf that left and slides off the screen.
        SecondHeadForm head = SecondHeadForm.Instance;
        Assert.True(Client.RunUntil(() => head.transform.localPosition.y == 50, 2), "the head stays at " + head.transform.localPosition);
        Assert.Equal(0UL, head.GetTargetObjGUID());

        // A shield of 25 on the hero pops its gain over the head, a digit a row.
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)32, (byte)0, (byte)0, (byte)0, (byte)0x80, 25));
        HeadTip tip = HeadTip.headTipList.Last();
        Assert.Equal("+25", string.Concat(tip.GridNum.GetComponentsInChildren<HeadItemNumSlot>().Select(s => s.GetItemData<NumData>().data)));
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)32, (byte)0, (byte)0, (byte)0, (byte)0x80, 0));

        // Auto-fight where the server's create packet put the hero (a revive brings it back there from
        // earlier tests), with no attack range played: a tap on a skill marks the spot, and the hero walks
        // to a wolf 6 m off and casts at it the first skill of its rotation, Flame Slash on slot 1.
        string[] at = Regex.Match(Client.ServerLog, "guid=" + Hero.MyHero.Guid + @" position=""\(([^)]*)\)""", RegexOptions.RightToLeft).Groups[1].Value.Split(',');
        Vector3 entry = new Vector3(float.Parse(at[0]), float.Parse(at[1]), float.Parse(at[2]));
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_REVIVE, Hero.MyHero.Guid, entry.x, entry.y, entry.z, 0f, 100, 0);
        Client.Shows("MainView/lblGuaJi: Auto Off");
        Client.Click("MainView/OnClickGuaJi");
        Client.Shows("MainView/lblGuaJi: Auto On");
        Client.Click(cell + "OnClickPress");
        Client.Click(cell + "OnRelease");
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97001u);
        CreatureController prey = UnitRuntimeTests.SpawnCreature(entry + new Vector3(6, 0, 0), 100);
        try
        {
            string cast = Packets.Hex(97001, (uint)prey.MyGuid, (uint)(prey.MyGuid >> 32));
            Client.Sent(cast, 0);
            Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97001u);
        }
        finally
        {
            Client.Click("MainView/OnClickGuaJi");
            UnitRuntimeTests.Remove(prey);
        }
        Client.Shows("MainView/lblGuaJi: Auto Off");

        // A melee attack range (unit field 44) of 2 m, less than the 2.5 m that the walk stops short of it:
        // the hero still walks up to a wolf and strikes.
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)45, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)16, 2u));
        Client.Click("MainView/OnClickGuaJi");
        prey = UnitRuntimeTests.SpawnCreature(entry + new Vector3(6, 0, 0), 100);
        try
        {
            Client.Sent(Packets.Hex(97001, (uint)prey.MyGuid, (uint)(prey.MyGuid >> 32)), 0);
            Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97001u);
        }
        finally
        {
            Client.Click("MainView/OnClickGuaJi");
            UnitRuntimeTests.Remove(prey);
            Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)45, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)16, 0u));
        }
    }

    // The base attack's cast holds the hero until the server's go (710) and finish (718) end it: then
    // the next attack goes out and the mount button no longer says the hero is casting.
    [Fact]
    public void TheServersFinishOfACastLetsTheNextAttackAndTheMountGoOut()
    {
        Client.EnterWorld();
        ulong hero = Hero.MyHero.Guid;
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP, hero, (byte)1, 97001));
        // A finish first ends any cast that an earlier test left.
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, hero, true, 0u);
        string cell = "MainView/spellGroupObj/SpellForm/baseSpellCell/";
        int casts = Client.Count("CMSG_SPELL_CAST(");
        Client.Click(cell + "OnClickPress");
        Client.Click(cell + "OnRelease");
        Client.Sent("CMSG_SPELL_CAST(", casts);
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_GO, hero, 97001u, 0UL, 0f, 0f, 0f, (byte)0, (byte)0);
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, hero, true, 97001u);
        casts = Client.Count("CMSG_SPELL_CAST(");
        Client.Click(cell + "OnClickPress");
        Client.Click(cell + "OnRelease");
        Client.Sent("CMSG_SPELL_CAST(", casts);
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, hero, true, 97001u);
        // The hero rides a steed (field 30), so the mount button shows.
        MountTests.Ride(9700001);
        int mark = Client.Mark();
        Client.Click("MainView/spellGroupObj/SpellForm/mountSpellCell/OnPressMount");
        Assert.DoesNotContain("You cannot mount while casting.", Client.Shown());
        Assert.NotEmpty(Client.Since(mark, (int)GAME_OPCODE.CMSG_CAST_MOUNT));
        MountTests.Ride(0);
    }

    // The joystick: a drag from the main view walks the hero along it, seen from the camera, and sends
    // his walk; its release stops him. With auto-fight on, a drag away from the spot that a skill marked,
    // let go 20 m off, clears the spot: the hero stays there and is not walked back to it. A drag breaks
    // off a walk to an NPC.
    [Fact]
    public void ADragWalksTheHeroItsReleaseStopsHimAndAutoFightLetsHimGo()
    {
        Client.EnterWorld();
        PlayerController hero = Hero.MyHero.Controller;
        Vector3 start = hero.PositionReal;
        int walks = Client.Count("CMSG_MOVE_START_PATH("), stops = Client.Count("CMSG_MOVE_STOP(");
        Client.Drag(60, 0, 1);
        Vector3 right = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * Vector3.right;
        Assert.True(Vector3.Dot(hero.PositionReal - start, right) > 3, "the hero went from " + start + " to " + hero.PositionReal);
        Client.Sent("CMSG_MOVE_START_PATH(", walks);
        Client.Sent("CMSG_MOVE_STOP(", stops);
        Vector3 stopped = hero.PositionReal;
        Client.Frames(30);
        Assert.Equal(stopped, hero.PositionReal);

        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP, Hero.MyHero.Guid, (byte)2, 97002, 97001));
        Client.Click("MainView/OnClickGuaJi");
        Client.Shows("MainView/lblGuaJi: Auto On");
        try
        {
            Client.Click("MainView/spellGroupObj/SpellForm/inheritSpellCell/OnClickPress");
            Client.Click("MainView/spellGroupObj/SpellForm/inheritSpellCell/OnRelease");
            Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97001u);
            Vector3 spot = hero.PositionReal;
            Client.Drag(-60, 0, 4);
            Vector3 let = hero.PositionReal;
            Assert.True((let - spot).magnitude > 18, "the hero went from " + spot + " to " + let);
            Client.Frames(90);
            Assert.Equal(let, hero.PositionReal);
        }
        finally
        {
            Client.Click("MainView/OnClickGuaJi");
        }

        // A drag breaks off a walk to the smith, who can then be picked again.
        Client.Click("MainView/OnClickWorldMap");
        Client.Click("WorldMap/areaMapObj/rightGrid/1000");
        Client.Click("WorldMap/areaMapObj/npcPnl/NPCGrid/1000");
        Client.Drag(0, 60, 1);
        Assert.Equal(0u, Hero.MyHero.MyMoveToAction.NpcId);
    }

    // With auto-fight on, a walk picked on the area map to the boars' spawn, far from the spot that a
    // skill marked, arrives: auto-fight lets it go as it lets a drag, and does not walk the hero back.
    [Fact]
    public void AutoFightLetsAWalkFromTheAreaMapArrive()
    {
        Client.EnterWorld();
        Packets.Receive(GAME_OPCODE.SMSG_PLAYER_REVIVE, Hero.MyHero.Guid, -5f, 0f, 0f, 0f, 100, 0);
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP, Hero.MyHero.Guid, (byte)2, 97002, 97001));
        Client.Click("MainView/OnClickGuaJi");
        try
        {
            Client.Click("MainView/spellGroupObj/SpellForm/inheritSpellCell/OnClickPress");
            Client.Click("MainView/spellGroupObj/SpellForm/inheritSpellCell/OnRelease");
            Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97001u);
            Client.Click("MainView/OnClickWorldMap");
            Client.Click("WorldMap/areaMapObj/rightGrid/1001");
            Client.Click("WorldMap/areaMapObj/monsterPnl/monsterGrid/1000");
            Assert.True(Client.RunUntil(() => (Hero.MyHero.Controller.PositionReal - new Vector3(20, 0, 20)).magnitude < 1, 20),
                "the hero is at " + Hero.MyHero.Controller.PositionReal);
        }
        finally
        {
            Client.Click("MainView/OnClickGuaJi");
        }
    }

    // How opaque a widget is drawn: its panels' alphas, from its own up to the view's.
    static float Alpha(Component widget)
    {
        return widget.GetComponentsInParent<UIPanel>(true).Aggregate(1f, (a, panel) => a * panel.alpha);
    }

    // The task toggle fades and slides out the task panel, the quest tracker in it, and turns its arrow;
    // a second tap brings the tracker back and turns the arrow back.
    [Fact]
    public void TheTaskToggleHidesTheQuestTrackerAndTurnsItsArrowAndASecondTapShowsIt()
    {
        Client.EnterWorld();
        MainView view = Client.Form<MainView>("MainView");
        Assert.True(GameUIQuestTrack.Instance.gameObject.activeInHierarchy);
        Assert.Equal(1f, Alpha(GameUIQuestTrack.Instance));
        Assert.DoesNotContain("Exception", Logged(() => Client.Click("MainView/OnClickShowHideTask")));
        Client.Frames(20);
        Assert.Equal(0f, Alpha(GameUIQuestTrack.Instance));
        Assert.Equal(180f, view.m_ShowHide.transform.GetChild(0).localEulerAngles.y, 1);
        Assert.DoesNotContain("Exception", Logged(() => Client.Click("MainView/OnClickShowHideTask")));
        Client.Frames(20);
        Assert.Equal(1f, Alpha(GameUIQuestTrack.Instance));
        Assert.Equal(0f, view.m_ShowHide.transform.GetChild(0).localEulerAngles.y, 1);
    }

    // At entry the NPC chat button is hidden, as nothing shows it. A locked skill cell shows the level that
    // unlocks it; at that level the server's equipped skills (520) redraw the bar, and the lock and its level go.
    [Fact]
    public void TheNpcChatButtonIsHiddenAtEntryAndASkillCellsLockLevelGoesWhenItUnlocks()
    {
        Client.EnterWorld();
        Assert.False(Client.Form<MainView>("MainView")._npcChatMainInfo.npcChatGo.activeInHierarchy);
        Action equipped = () => Client.Receive(Packets.Make(GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP, Hero.MyHero.Guid, (byte)2, 97002, 97001));
        try
        {
            Client.Level(1);
            equipped();
            Assert.Matches("SpellForm/proSkill1SpellCell/.*lockedLimit: Lv.5", Client.Screen());
            Client.Level(40);
            equipped();
            Assert.DoesNotContain("lockedLimit", Client.Screen());
        }
        finally
        {
            Client.Level(1);
            equipped();
        }
    }

    // In the guild's map (map_info 8, type 5) the guild boss's damage ranks show beside the hero's own.
    [Fact]
    public void TheGuildBossDamageRanksShowInTheGuildMap()
    {
        Client.EnterWorld();
        try
        {
            FreightTests.Enter(8, 7);
            Packets.Receive(GAME_OPCODE.SMSG_GANG_BOSS_RANK_RESP, 2, "Ann", 0.5f, 1, "Bob", 0.25f, 2, 0.125f, 3);
            Client.Shows("MainView/GangBossDamageRankGrid/1000/lblName: Ann", "GangBossDamageRankGrid/1000/lblDamage: 50.00%",
                "GangBossDamageRankGrid/1001/lblRank: 2", "lbl_GangBossDamageRankMyHeroDamage: 12.50%");
        }
        finally
        {
            FreightTests.Enter(1, 1);
        }
    }
}
