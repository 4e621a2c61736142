public class ChatSocialHandler
{
}
