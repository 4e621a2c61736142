using System;
using UnityEngine;
using Xunit;
using ZalleVik;

// The area map from the main view, its lists and walking there.
public class AreaMapTests : IDisposable
{
    public void Dispose()
    {
        Client.Stand();
    }

    [Fact]
    public void TheAreaMapListsTheNpcsAndWalksToOne()
    {
        Client.EnterWorld();
        // The server puts the hero where the map enters him, some 14 m from the smith.
        Packets.Receive(GAME_OPCODE.SMSG_LOC_TELEPORT, Hero.MyHero.Guid, 0f, 0f, -1f, 0f);
        Client.Click("MainView/OnClickWorldMap");
        Client.Shows("WorldMap/title: " + Hero.MyHero.mapName, "WorldMap/currThread: Line 1",
            "areaMapObj/rightGrid/1000/npcTypeName: NPCs");
        // The world view's level labels stay in the world view.
        Assert.DoesNotContain("mapLevel", Client.Screen());
        Client.Click("WorldMap/areaMapObj/rightGrid/1000");
        Client.Shows("areaMapObj/tabName: NPCs", "areaMapObj/npcPnl/NPCGrid/1000/name: Smith");
        Client.Click("WorldMap/areaMapObj/npcPnl/NPCGrid/1000");
        Assert.Equal(1031u, Hero.MyHero.MyMoveToAction.NpcId);
        Assert.False(Client.IsOpen("WorldMap"));
        // A cast from the skill bar breaks the walk off: the map opened then lays no route's dots.
        NetPacket equip = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_SPELL_EQUIP_QUERY_RESP);
        equip.Write(Hero.MyHero.Guid);
        equip.Write((byte)1);
        equip.Write(97002);
        Client.Receive(equip);
        Client.Click("MainView/spellGroupObj/SpellForm/baseSpellCell/OnClickPress");
        Client.Click("MainView/OnClickWorldMap");
        Client.Frames(20);
        Assert.Empty(Client.Form<Form>("WorldMap").GetComponentInChildren<AreaMapForm>().navPointGo.GetComponentsInChildren<UISprite>(true));
        Packets.Receive(GAME_OPCODE.SMSG_SPELL_FINISH, Hero.MyHero.Guid, true, 97002u);
        Client.Click("WorldMap/areaMapObj/rightGrid/1000");
        Client.Click("WorldMap/areaMapObj/npcPnl/NPCGrid/1000");
        // The map opened on the way to the smith, some 14 m off, lays the route's dots: the map
        // fits its box at a scale that lays a dot every few metres.
        Client.Click("MainView/OnClickWorldMap");
        Client.Frames(20);
        Assert.NotEmpty(Client.Form<Form>("WorldMap").GetComponentInChildren<AreaMapForm>().navPointGo.GetComponentsInChildren<UISprite>());
        // Once the hero has arrived, the map opened again has no route left to draw, and logs no
        // exception in the engine's log.
        Assert.True(Client.RunUntil(() => Hero.MyHero.MyMoveToAction.NpcId == 0, 30), "the hero did not reach the smith:\n" + Client.Screen());
        Client.CloseAll();
        Assert.DoesNotContain("[Exception]", MainViewTests.Logged(() =>
        {
            Client.Click("MainView/OnClickWorldMap");
            Client.Frames(20);
        }));
        Client.Click("WorldMap/OnClickClose");
        // The Haunted Mine's map opens with no list of Green Valley's, and its route dots keep to the
        // path where the map is drawn at 0.9375: the walk from a spot the server puts the hero on, far
        // off the map's centre, to the ghost.
        try
        {
            DungeonTests.Enter(3, "evilmap", "Haunted Mine");
            Vector3 from = new Vector3(-60, 0, 60);
            Packets.Receive(GAME_OPCODE.SMSG_LOC_TELEPORT, Hero.MyHero.Guid, from.x, from.y, from.z, 0f);
            Client.Click("MainView/OnClickWorldMap");
            Assert.DoesNotContain("NPCGrid", Client.Screen());
            Client.Click("WorldMap/areaMapObj/rightGrid/1000");
            Client.Click("WorldMap/areaMapObj/npcPnl/NPCGrid/1000");
            Client.Click("MainView/OnClickWorldMap");
            Client.Frames(20);
            AreaMapForm map = Client.Form<Form>("WorldMap").GetComponentInChildren<AreaMapForm>();
            Assert.True(map.mapTexture.transform.localScale.x < 1);
            Vector3 a = MiniMapTable.Instance.GetFlagLocationPosition(from, 0), b = MiniMapTable.Instance.GetFlagLocationPosition(new Vector3(5, 0, 5), 0);
            UISprite[] dots = map.navPointGo.GetComponentsInChildren<UISprite>();
            Assert.NotEmpty(dots);
            foreach (UISprite dot in dots)
            {
                Vector3 p = map.mapTexture.transform.InverseTransformPoint(dot.transform.position);
                p.z = 0;
                float t = Mathf.Clamp01(Vector3.Dot(p - a, b - a) / (b - a).sqrMagnitude);
                Assert.True((a + (b - a) * t - p).magnitude < 0.5f, "a dot off the path at " + p);
            }
        }
        finally
        {
            Client.Stand();
            DungeonTests.Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
    }

    // A glade's button on the world view walks to its travel point: from Green Valley at the glade's
    // level to the Quiet Glade's door (teleport_prototype 102), and once the server has taken the hero
    // through, as he steps into the door a metre short of its point, on to 205824, the point of map 201
    // in areatrigger_object_prototype.
    [Fact]
    public void AGladesButtonWalksToItsPoint()
    {
        Client.EnterWorld();
        try
        {
            Client.Level(30);
            Client.Click("MainView/OnClickWorldMap");
            Client.Click("WorldMap/OnClickWorldMap");
            Client.Click("WorldMap/OnClickYiQiZhiChuan");
            Assert.False(Client.IsOpen("WorldMap"));
            Assert.Equal(205824u, Hero.MyHero.MyMoveToAction.NpcId);
            Assert.True(Client.RunUntil(() => Vector3.Distance(Hero.MyHero.Controller.PositionReal, new Vector3(-30, 0, 30)) < 1, 30), "the hero did not near the door:\n" + Client.Screen());
            Assert.Equal(MovementComponent.MOVE_MEHTOD.CHAR_NAV, Hero.MyHero.Controller.m_MovementComponent.m_eMoveMethod);
            DungeonTests.Enter(201, "quietglade", "Quiet Glade");
            Assert.True(Client.RunUntil(() => Hero.MyHero.MyMoveToAction.NpcId == 0, 30), "the walk did not end:\n" + Client.Screen());
            Assert.True(Vector3.Distance(Hero.MyHero.Controller.PositionReal, new Vector3(0, 0, 16)) < Hero.NPC_TALK_DISTANCE + 0.5f);
        }
        finally
        {
            Client.Level(1);
            DungeonTests.Enter(1, "map01", "Green Valley");
            Hero.MyHero.IsAutoAction = false;
        }
    }

    // The City's button in the guild hall (map 8, where the guild's enter button takes the hero) closes
    // the map and walks to the hall's door to Green Valley (teleport_prototype 801), logging no exception.
    [Fact]
    public void TheCitysButtonInTheGuildHallWalksToItsDoor()
    {
        Client.EnterWorld();
        PvpNet.JoinGuild(3, 3);
        try
        {
            GuildShopTests.EnterGuildMap();
            int stops = Client.Count("CMSG_MOVE_STOP");
            Client.Click("MainView/OnClickWorldMap");
            Client.Click("WorldMap/OnClickWorldMap");
            Assert.DoesNotContain("[Exception]", MainViewTests.Logged(() => Client.Click("WorldMap/OnClickCity")));
            Assert.False(Client.IsOpen("WorldMap"));
            Assert.True(Client.RunUntil(() => Client.Count("CMSG_MOVE_STOP") > stops, 30), "the walk did not end:\n" + Client.Screen());
            Assert.True(Vector3.Distance(Hero.MyHero.Controller.PositionReal, new Vector3(0, 0, -16)) < 0.5f);
        }
        finally
        {
            GuildShopTests.LeaveSteward();
            Hero.MyHero.IsAutoAction = false;
        }
    }

    [Fact]
    public void MonstersAreListedOnceAWalkerWalksToTheirSpawn()
    {
        Client.EnterWorld();
        // The server puts the hero where the map enters him, away from the boars' spawn that an earlier
        // test may have walked him to.
        Packets.Receive(GAME_OPCODE.SMSG_LOC_TELEPORT, Hero.MyHero.Guid, 0f, 0f, -1f, 0f);
        Client.Click("MainView/OnClickWorldMap");
        Client.Click("WorldMap/areaMapObj/rightGrid/1001");
        Client.Shows("areaMapObj/tabName: Monsters", "areaMapObj/monsterPnl/monsterGrid/1000/name: Boar(Lv7)");
        Assert.DoesNotContain("monsterGrid/1001/name", Client.Screen());
        // The tab shows its own list alone: the lines' list stays hidden in its tab.
        Assert.DoesNotContain("threadGrid", Client.Screen());
        Client.Click("WorldMap/areaMapObj/monsterPnl/monsterGrid/1000");
        Assert.Equal(new UnityEngine.Vector3(20, 0, 20), Hero.MyHero.MyMoveToAction.destPosition);
        Assert.False(Client.IsOpen("WorldMap"));
    }

    [Fact]
    public void AFollowerCannotWalkOffOnTheMap()
    {
        Client.EnterWorld();
        TeamTests.MakeTeam(77, TeamDef.TeamTargetType.TTT_ALL, new object[] { 77ul, "Tom", 1u, (byte)0, 0u, 0u, (byte)30, (byte)100, (byte)100, 0u, true, false, 0u, 0u, 0u, 0u });
        Packets.Receive((GAME_OPCODE)OpCode.SMSG_START_FOLLOW_TARGET, (uint)PlayerMoveState.MOVE_FOLLOW);
        Client.Click("MainView/OnClickWorldMap");
        Client.Click("WorldMap/areaMapObj/rightGrid/1000");
        Hero.MyHero.MyMoveToAction.NpcId = 0;
        Client.Click("WorldMap/areaMapObj/npcPnl/NPCGrid/1000");
        Client.Shows("You are following the leader.");
        Assert.Equal(0u, Hero.MyHero.MyMoveToAction.NpcId);
        Packets.Receive((GAME_OPCODE)OpCode.SMSG_START_FOLLOW_TARGET, (uint)PlayerMoveState.MOVE_FREE);
        Client.Click("WorldMap/OnClickClose");
        TeamTests.LeaveTeam();
    }

    // The hero's safe-area value (unit field 21), as the server's value update sets it.
    static void SafeArea(uint value)
    {
        Client.Receive(Packets.Make(GAME_OPCODE.SMSG_VALUE_UPDATE, Hero.MyHero.Guid, (ushort)22, (byte)0, (byte)0, (byte)32, value));
    }

    // A drag that breaks off a walk to a glade's door ends it: the glade's entry then walks the hero
    // nowhere. A walk that the movement refuses ("You cannot move now.") leaves the AI unpaused. A walk
    // to a door that the hero leaves for a map other than the door's (the Wolf Den) is dropped there.
    [Fact]
    public void AWalkToADoorEndsOnADragOrAnotherMapAndARefusedWalkLeavesTheAiAsItWas()
    {
        Client.EnterWorld();
        MovementComponent movement = Hero.MyHero.Controller.m_MovementComponent;
        try
        {
            Client.Level(45);
            Client.Click("MainView/OnClickWorldMap");
            Client.Click("WorldMap/OnClickWorldMap");
            Client.Click("WorldMap/OnClickHeiAnDiGong");
            Client.Frames(10);
            Client.Drag(0, 60, 1);
            Assert.Equal(0u, Hero.MyHero.MyMoveToAction.NpcId);
            DungeonTests.Enter(202, "mistyhollow", "Misty Hollow");
            Client.Frames(30);
            Assert.Equal(MovementComponent.MOVE_MEHTOD.CHAR_CONTROL, movement.m_eMoveMethod);

            SafeArea(2);
            Client.Click("MainView/OnClickWorldMap");
            Client.Click("WorldMap/OnClickWorldMap");
            Client.Click("WorldMap/OnClickCity");
            Assert.Contains("You cannot move now.", Client.Shown());
            Assert.False(Hero.MyHero.Controller.m_PlayerAIController.IsInManulOp);

            SafeArea(0);
            Client.Click("MainView/OnClickWorldMap");
            Client.Click("WorldMap/OnClickWorldMap");
            Client.Click("WorldMap/OnClickCity");
            Assert.Equal(MovementComponent.MOVE_MEHTOD.CHAR_NAV, movement.m_eMoveMethod);
            DungeonTests.Enter(9011, "wolfden", "Wolf Den");
            Client.Frames(30);
            Assert.Equal(0u, Hero.MyHero.MyMoveToAction.NpcId);
            Assert.Equal(MovementComponent.MOVE_MEHTOD.CHAR_CONTROL, movement.m_eMoveMethod);
        }
        finally
        {
            SafeArea(0);
            Client.Level(1);
            if (Hero.MyHero.mapInfo.id != 1)
            {
                DungeonTests.Enter(1, "map01", "Green Valley");
            }
            Hero.MyHero.IsAutoAction = false;
        }
    }

    // The area map shows the NPCs' flags and the hero's arrow, which walks with him and goes and turns
    // where the server puts him; the radar shows the arrow too.
    [Fact]
    public void TheHerosFlagSitsAtHisPlaceOnTheAreaMap()
    {
        NpcTests.InItsPlace(1031);
        UnityEngine.Vector3 home = Hero.MyHero.Controller.PositionReal;
        Packets.Receive(GAME_OPCODE.SMSG_LOC_TELEPORT, Hero.MyHero.Guid, 0f, 0f, -1f, 0f);
        Client.Click("MainView/OnClickWorldMap");
        Client.Click("WorldMap/areaMapObj/rightGrid/1000");
        Client.Click("WorldMap/areaMapObj/npcPnl/NPCGrid/1000");
        Client.Click("MainView/OnClickWorldMap");
        UISprite[] flags = Client.Form<Form>("WorldMap").GetComponentInChildren<AreaMapForm>().mapTexture.GetComponentsInChildren<UISprite>();
        UISprite hero = Array.Find(flags, f => f.spriteName == "player");
        UISprite smith = Array.Find(flags, f => f.spriteName == "npc" && f.name == "1031");
        Assert.True(hero != null && smith != null, "no flags on the area map");
        Assert.Contains(MainView.Instance._mapMainInfo.radarMap.GetComponentsInChildren<UISprite>(), f => f.spriteName == "player");
        // The arrow stands half its height ahead of him along his heading: its foot is where he
        // stands, three pixels a metre from the smith's flag on a map drawn at 1.
        Func<string> miss = () =>
        {
            UnityEngine.Vector3 off = Hero.MyHero.Controller.PositionReal - AppGame.Instance.GetGameObject(1031u).PositionReal;
            UnityEngine.Vector3 foot = hero.transform.localPosition - hero.transform.localRotation * (UnityEngine.Vector3.up * hero.height / 2f);
            UnityEngine.Vector2 seen = foot - smith.transform.localPosition;
            return UnityEngine.Vector2.Distance(seen, new UnityEngine.Vector2(off.x, off.z) * 3f) < 0.5f ? "" : seen + " from the smith's flag for " + off;
        };
        Assert.True(Client.RunUntil(() => Hero.MyHero.MyMoveToAction.NpcId == 0, 30), "the hero did not reach the smith:\n" + Client.Screen());
        Assert.Equal("", miss());
        // Put back facing 270, the arrow turns with him at once.
        Packets.Receive(GAME_OPCODE.SMSG_LOC_TELEPORT, Hero.MyHero.Guid, home.x, home.y, home.z, 270f);
        Assert.Equal("", miss());
        Assert.Equal(90f, hero.transform.localEulerAngles.z, 1);
        Client.CloseAll();
    }
}
