// Module ids (Struct_ModuleConfig keys) of the arena activities; Manor is the first of the manor battle times.
public enum ModuleConfig
{
    JJC = 6,
    BattleField = 14,
    SmashEgg = 16,
    Manor = 66,
}
