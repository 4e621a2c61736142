using System.IO;
using System.Text;
using CSVHelper;
using Xunit;

// N8: the '#'-separated tables, loaded by the loading screen on the way into the world.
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
        Assert.Equal(string.Empty, DataManager.GetStringLangById(999999999));
    }

    [Fact]
    public void TheReaderSplitsOnHashTrimsReusedRowsAndStopsAtABlankLine()
    {
        byte[] text = Encoding.UTF8.GetBytes("a#b#c\r\nd#\n#e\n\nf#g\n");
        CsvFileReader reader = new CsvFileReader(new MemoryStream(text));
        CsvRow row = new CsvRow();
        Assert.True(reader.ReadRow(row));
        Assert.Equal(new[] { "a", "b", "c" }, row);
        Assert.True(reader.ReadRow(row));
        Assert.Equal(new[] { "d" }, row);
        Assert.True(reader.ReadRow(row));
        Assert.Equal(new[] { "", "e" }, row);
        Assert.False(reader.ReadRow(row));
    }
}
