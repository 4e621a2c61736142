/// <summary>
/// Notice kinds, each a distinct power of two, one bit apiece.
/// </summary>
public enum NoticeType
{
    Notice_Gs_Scroll = 1,
    Notice_Gs_Chat = 2,
    Notice_Gs_Img = 4,
    Notice_Gl_Announce = 8,
    Notice_Gs_NewSrcoll = 16,
}
