/*
 * Registers one handler for system notice packets and routes each notice by its type bit flags: a
 * ticket notice goes to the scrolling news form, a chat notice becomes a server-notice chat
 * message, and a pop-up notice does nothing. The flags are tested in that order, so a notice with
 * several bits set takes only the first matching route.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using UnityEngine;

public class NoticeHandler
{
	GameSession m_GameSession;
	public NoticeHandler(GameSession gameSession)
	{
		m_GameSession = gameSession;
		InitHandler();
	}
	
	#region API
	public void InitHandler()
	{
		m_GameSession._handles[GameDefine_Globals.PACKET_GC_SYSTEM_NOTICE_RT] += HandleNoticeRt;
	}

	public void HandleNoticeRt(NetPacket recvPacket)
	{
		NoticeDef noticeRT = new NoticeDef();
		noticeRT.PacketTo(recvPacket);
		if ((noticeRT._type & SystemNotice.SYSTEM_NOTICE_TYPE_TICKET_NOTICE) != 0)
		{
			ScrollingNewsForm form = HintUILayer.Instance.GetScrollingForm();
			form.PushMessage(noticeRT._content);
		}
        else if ((noticeRT._type & SystemNotice.SYSTEM_NOTICE_TYPE_CHAT_NOTICE) != 0)
        {
            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((int)ChatDef.MessageType.tServerNotice, DataManager.GetStringLangById(510000170), 0, noticeRT._content, 0, 0);
        }
        else if ((noticeRT._type & SystemNotice.SYSTEM_NOTICE_TYPE_POPUI_NOTICE) != 0)
            {
                //废弃
            }
	}
    #endregion
}
