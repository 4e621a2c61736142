// Boss kinds as a creature prototype's bossType holds them; the numbers of CreaturePrototype.BossType.
public enum BossType
{
    BOSSTYPE_ELITE = (int)CreaturePrototype.BossType.DynamicJingYing,
    BOSSTYPE_BIG = (int)CreaturePrototype.BossType.GangBoss,
    BOSSTYPE_WORLD = (int)CreaturePrototype.BossType.WorldBoss,
    BOSSTYPE_BOSS = (int)CreaturePrototype.BossType.InstanceBoss,
    BOSSTYPE_FIELD = (int)CreaturePrototype.BossType.WildBoss,
    BOSSTYPE_NORMAL = (int)CreaturePrototype.BossType.None,
}
