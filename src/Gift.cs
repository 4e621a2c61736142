// Battle kinds of a unit's battle id (ValueObjectDef.A_I32_BATTLE_ID) and the side bits of its battle mask (A_I32_BATTLE_MASK).
public static class Gift
{
    public enum BATTLE_MASK
    {
        ARMY_BATTLE_VALIDE = 1,
        SIGN_BATTLE_VALIDE = 2,
    }

    public static class BATTLE_MASK_COMR
    {
        public const int ARMY_BATTLE_TEAM = 0x1;
        public const int ARMY_BATTLE_GANG = 0x2;
        public const int SIGN_BATTLE_TEAM = 0x4;
        public const int SIGN_BATTLE_GANG = 0x8;
    }
}
