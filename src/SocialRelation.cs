// Relations of a social list entry.
public enum SocialRelation
{
    FRIEND = 0,
    BLACK = 1,
}
