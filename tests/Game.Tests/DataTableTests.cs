/*
 * Checks the '#'-separated table reader on its own, and checks the loaded tables through what the
 * client shows. That covers lookups after entering the world, the start map's lines on the area
 * map, and a pet's skill names and costs. The world tests call Client.EnterWorld first, and the
 * pet test raises the level to 10 and sets it back to 1 at the end.
 */
using System.IO;
using System.Text;
using CSVHelper;
using Xunit;

// The '#'-separated tables, loaded by the loading screen on the way into the world.
public class DataTableTests
{
    [Fact]
    public void TheWorldLoadLeavesTheShippedTablesInTheirLookups()
    {
        Client.EnterWorld();
        Assert.True(DataManager.Instance.HasLoadFinished);
        Assert.Equal("map01", MapInfo.mTemplateList[1].name);
        Assert.Same(MapInfo.mTemplateList[1], Hero.MyHero.mapInfo);
        Assert.Equal("Please enter an account name.", DataManager.GetStringLangById(40000013));
        Assert.Equal("Wolf", DataManager.GetCreatureName(UnitRuntimeTests.Wolf));
        // An unknown string id gives an empty string.
        Assert.Equal(string.Empty, DataManager.GetStringLangById(999999999));
    }

    [Fact]
    public void TheReaderSplitsOnHashTrimsReusedRowsAndStopsAtABlankLine()
    {
        // Rows end at \r\n or \n. "d#" drops its empty last field, "#e" keeps its empty first one,
        // and the blank line ends reading, so "f#g" is never returned.
        byte[] text = Encoding.UTF8.GetBytes("a#b#c\r\nd#\n#e\n\nf#g\n");
        CsvFileReader reader = new CsvFileReader(new MemoryStream(text));
        CsvRow row = new CsvRow();
        Assert.True(reader.ReadRow(row));
        Assert.Equal(new[] { "a", "b", "c" }, row);
        Assert.True(reader.ReadRow(row));
        // The same row object is reused, so after holding three fields it must shrink to the
        // single field "d".
        Assert.Equal(new[] { "d" }, row);
        Assert.True(reader.ReadRow(row));
        Assert.Equal(new[] { "", "e" }, row);
        Assert.False(reader.ReadRow(row));
    }

    // map_info: the start map has three lines, which its area map lists.
    [Fact]
    public void TheStartMapListsItsLines()
    {
        Client.EnterWorld();
        Client.Click("MainView/OnClickWorldMap");
        Client.Click("WorldMap/areaMapObj/rightGrid/1002");
        Client.Shows("areaMapObj/threadPnl/threadGrid/1000/name: Line 1", "areaMapObj/threadPnl/threadGrid/1002/name: Line 3");
        Client.CloseAll();
    }

    // item_pet_spell: the server names a pet's skills by id; the pet page takes their names, text
    // and the next rank's cost from the table.
    [Fact]
    public void APetsSkillsAreNamedFromTheTableWithTheNextRanksCost()
    {
        Client.EnterWorld();
        Client.Level(10);
        NetPacket pet = NetPacket.CreateNetPacket(GAME_OPCODE.SMSG_MOUNT_QUERY_RESP);
        // The skills come as one '|'-separated string of ids with a trailing '|'. The 32 zero
        // words written after it fill out the reply.
        Packets.Write(pet, Hero.MyHero.Guid, 1u, 601u, 9700101u, false, 0u, 0u, 0u, 0u, 0u, 0u, 1u, "97101|97201|97301|");
        for (int i = 0; i < 32; i++)
        {
            pet.Write(0u);
        }
        Client.Receive(pet);
        Client.Click("MainView/OnClickHead");
        Client.Wait("CharacterForm");
        Client.Click("CharacterForm/OnClickAnimal");
        Client.Click("AnimalViewForm/OnClickAnimalView");
        const string View = "AnimalViewForm/AnimalView/";
        Client.Shows(View + "spellNameUp: Fox Fire", View + "spellDesUp: Spits a small flame at the target.",
            View + "needUpGrid/1000/m_lblName: Star Shard", View + "needUpGrid/1001/m_lblName: Silver");
        // Picking the third entry of gridUp switches the skill name shown.
        Client.Click(View + "gridUp/1002");
        Client.Shows(View + "spellNameUp: Quick Paws");
        Client.Click("AnimalViewForm/OnClickPetFight");
        Client.CloseAll();
        Client.Level(1);
    }
}
