/*
 * Holds a start and end level as bytes, plus one shared static table of seven two-byte rows.
 */
using ZalleVik;

public class BlueprintLevelGrade : UIItemData
{
    public byte startLevel;

    public byte endLevel;

    public static byte[][] bpLevelGradeData = new byte[][]
    {
	new byte[]
	{
		1,
		10
	},
	new byte[]
	{
		20,
		30
	},
	new byte[]
	{
		40,
		50
	},
	new byte[]
	{
		60,
		69
	},
	new byte[]
	{
		70,
		79
	},
	new byte[]
	{
		80,
		89
	},
	new byte[]
	{
		90,
		99
	}
    };
}
