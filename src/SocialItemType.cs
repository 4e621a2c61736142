public enum SocialItemType
{
    PlayerType_Ignore = 0,
    PlayerType_Friend = 1,
}
