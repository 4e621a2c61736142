// Slots of a player's fashion list (PlayerOhterCheckInfo.m_Fashions).
public enum FashionPos
{
    FASHION_BODY = 0,
    FASHION_HAIR = 1,
    FASHION_WEAPON = 2,
    FASHION_WEAPON_EFFECT = 3,
    FASHION_WING_BAK = 4,
    FASHION_WING_FLY = 5,
}
