// Levels of the gang's buildings, and the level config of each.
public class GangBuild
{
    public uint[] buildlevel = new uint[(int)GangLevelConfig.BUILD_TYPE.BUILD_COUNT];
    public GangLevelConfig[] buildlevelConfig = new GangLevelConfig[(int)GangLevelConfig.BUILD_TYPE.BUILD_COUNT];
}
