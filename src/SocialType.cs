/// <summary>
/// Selects the social list: recent contacts 0, friends 1, blacklist 2.
/// </summary>
public enum SocialType
{
    eSocialType_RecentContact = 0,
    eSocialType_Contact = 1,
    eSocialType_Ignore = 2,
}
