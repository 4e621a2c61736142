// What a social request is about, as the other callers of SendSocialAdd pass it (SocialRelation): 0 a friend, 1 the blacklist.
public enum SocialItemType
{
    PlayerType_Friend = 0,
    PlayerType_Ignore = 1,
}
