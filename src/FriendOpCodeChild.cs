/// <summary>
/// Sub-opcodes for friend gift messages, numbered 0 to 2.
/// </summary>
public enum FriendOpCodeChild
{
    GiftRecvGiftClient = 0,
    GiftSendGiftResp = 1,
    GiftSendGiftToServer = 2,
}
