// Levels of the gang's buildings with the level config of each, and the spells set on the arrow
// towers (three a tower).
public class GangBuild
{
    public const int ARROW_SPELL_COUNT = 3 * 8;

    public ushort[] buildlevel = new ushort[(int)GangLevelConfig.BUILD_TYPE.BUILD_COUNT];
    public GangLevelConfig[] buildlevelConfig = new GangLevelConfig[(int)GangLevelConfig.BUILD_TYPE.BUILD_COUNT];
    public uint[] arrowEquip = new uint[ARROW_SPELL_COUNT];
}
