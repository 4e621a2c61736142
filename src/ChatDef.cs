using ZalleVik;

public class ChatDef
{
	// 发送类型变量
	public enum MessageType
	{
		tSpeak = 0,         // 世界聊天
		tMap = 1,               // 当前场景说话
		tWhisper = 2,       // 密语
		tTeam = 3,          // 队伍聊天
		tGang = 4,          // 公会聊天
		tServer = 5,        // 系统消息
		tServerMsg = 6,     // 系统滚动消息
		tServerNotice = 7,  // 系统广播消息
        tServerTeam = 8,

        tHorn = 9,
        /// <summary>
        /// Values 10 to 14 are unused, so the codes are not contiguous and MESSAGE_TYPE_MAX comes
        /// out at 21.
        /// </summary>
        tBubblingBox = 15,
        tRoll =16,
        tManorGang = 17,
        tManorMap = 18,
        tMasterStu = 19,
        tRecruit = 20,
        MESSAGE_TYPE_MAX,
        // Notices go to the chat form's notice channel, apart from the system messages.
        tNotice = tServerNotice
	};
};
