// Creature kinds as a creature prototype's CreatureType holds them; the kinds CreaturePrototype.CREATURE_TYPE names keep its numbers,
// the others take its free numbers.
public static class CreatureDef
{
    public enum TYPE
    {
        NORMAL = (int)CreaturePrototype.CREATURE_TYPE.CREATURE_TYPE_NORMAL,
        AGGRESSION = 2,
        BOSS = 3,
        WORLD_BOSS = 16,
        PASSIVE = (int)CreaturePrototype.CREATURE_TYPE.CREATURE_TYPE_PASSIVE,
        DRAGON_VEIN = 17,
        SMASH = (int)CreaturePrototype.CREATURE_TYPE.CREATURE_TYPE_ARROW,
        MINE = 18,
        ESCORT = (int)CreaturePrototype.CREATURE_TYPE.CREATURE_TYPE_ESCORT,
    }
}
