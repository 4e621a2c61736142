/*
 * Handles mail for the current hero. Every Send method writes a MAIL_OPERATIONS code into a
 * CMD_MAIL packet. Every reply arrives through HandleMail, which reads the same code back and
 * routes the rest of the packet to one Handle method. Two pieces of state are shared: maillist,
 * the sorted summary list, and mContent, the body of the mail last opened, whose attachment and
 * money slots are cleared as claims succeed. The hero's waitMailProcessItem and
 * waitMailProcessMoney values act as locks, set by a claim request and reset to -1 by its reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class MailHandler
{
	private Hero m_hero;
	private GameSession m_GameSession;
	
	/// <summary>
	/// Rebuilt from scratch by both the list reply and the receiver notice, then sorted with
	/// Compare.
	/// </summary>
	public List<UIItemData> maillist=new System.Collections.Generic.List<UIItemData>();
    /// <summary>
    /// Replaced by HandleReceiveMail on result 0; the claim handlers then clear its attachment and
    /// money slots, indexed up to MailDef.MAX_ATTACH_NUM and MAX_CURRENCY_NUM.
    /// </summary>
    public MailDef.MailContent mContent = new MailDef.MailContent();
	

	public MailHandler( GameSession gameSession )
	{
		m_GameSession = gameSession;
		m_hero = gameSession.MyHero;

		InitHandler();
	}

	public Hero MyHero
	{
		get { return m_hero; }
		set { m_hero = value; }
	}

	public void InitHandler()
    {
		// SMSG_MAIL has the number of CMD_MAIL, the mail command that SendRqstMailList
		// sends.
		m_GameSession._handles[ (int)GAME_OPCODE.SMSG_MAIL ] += HandleMail;		
    }

	#region sinder send

   
	//发送请求邮件列表
	public void SendRqstMailList()
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)CommandId.CMD_MAIL);

		packet.Write( (int)(MAIL_OPERATIONS.RQST_LIST) );
		// Every request except SendSendMail follows the operation code with the hero guid, written
		// as a UInt32, and then any mail id.
		packet.Write( (UInt32)(MyHero.Guid) );

		m_GameSession.SendPacket(packet);
	}

	// 请求阅读邮件（未读状态 --> 已读状态）
	public void SendReceiveMail( UInt32 mail_id )
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)CommandId.CMD_MAIL);

		packet.Write( (int)(MAIL_OPERATIONS.RECEIVE_MAIL) );
		packet.Write((UInt32)(MyHero.Guid));
		packet.Write(mail_id);

		m_GameSession.SendPacket(packet);
	}

	// 请求删除邮件
	public void SendDeleteMail( UInt32 mail_id ,bool bAll = false)
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)CommandId.CMD_MAIL);

		packet.Write( (int)(MAIL_OPERATIONS.DELETE_MAIL) );
		packet.Write((UInt32)(MyHero.Guid));
		packet.Write(mail_id);
		// bAll is written after the id, and HandleDeleteMail asks for a fresh list whatever the
		// result.
		packet.Write(bAll);
		
		m_GameSession.SendPacket(packet);
	}

	// 请求领取邮件物品附件
	public void SendReceiveMailAttach( int mail_id, UInt32 attach_guid, UInt32 attach_entry, int attach_num )
	{
		NetPacket packet = NetPacket.CreateNetPacket( (int)CommandId.CMD_MAIL );

		packet.Write( (int)(MAIL_OPERATIONS.RECEIVE_MAIL_ATTACH) );
		packet.Write((UInt32)(MyHero.Guid));
		packet.Write(mail_id);
		packet.Write(attach_guid);
		packet.Write(attach_entry);
		packet.Write(attach_num);

		m_GameSession.SendPacket(packet);
	}

	//请求领取所有附件
	public void SendReceiveMailAttaches( int mail_id )
	{
		// Only one take-all request may be pending. The mail id is stored as a marker, and
		// HandleReceiveMailAttaches resets it to -1, so a second call before the reply returns
		// without sending.
		if (MyHero.waitMailProcessItem != -1) return;
		MyHero.waitMailProcessItem = mail_id;

		NetPacket packet = NetPacket.CreateNetPacket( (int)CommandId.CMD_MAIL );
		packet.Write( (int)(MAIL_OPERATIONS.RECEIVE_MAIL_ATTACH_ALL) );
		packet.Write((UInt32)(MyHero.Guid));
		packet.Write( mail_id );
		m_GameSession.SendPacket( packet );
	}

	//请求领取邮件金钱附件
	public void SendReceiveMailMoney( int mail_id )
	{
		// Same kind of lock as for items, reset by HandleReceiveMailMoney; -1 means no money claim
		// is pending.
		if ( MyHero.waitMailProcessMoney != -1 ) return;
		MyHero.waitMailProcessMoney = mail_id;

		NetPacket packet = NetPacket.CreateNetPacket( (int)CommandId.CMD_MAIL );

		packet.Write( (int)(MAIL_OPERATIONS.RECEIVE_MAIL_MONEY) );
		packet.Write((UInt32)(MyHero.Guid));
		packet.Write(mail_id);

		m_GameSession.SendPacket(packet);
	}

	//请求发送邮件
	public void SendSendMail( string receiver_name, MailDef.MailContent mContent )
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)CommandId.CMD_MAIL);

		packet.Write( (int)(MAIL_OPERATIONS.SEND_MAIL) );
		// No hero guid is written here: the receiver name comes straight after the code, and the
		// content writes its own fields through put.
		packet.Write(receiver_name);
		mContent.put(packet);

		m_GameSession.SendPacket(packet);
	}

	//请求退信
	public void SendMailSendBack( UInt32 mail_id )
	{
		NetPacket packet = NetPacket.CreateNetPacket((int)CommandId.CMD_MAIL);

		packet.Write( (int)(MAIL_OPERATIONS.SEND_BACK_MAIL) );
		packet.Write((UInt32)(MyHero.Guid));
		packet.Write(mail_id);
		
		m_GameSession.SendPacket(packet);
	}

	#endregion

	#region  sinder receive
	
    public void HandleMail(NetPacket recvPacket)
    {
		int recvType;
		// The first int of every mail reply is the operation code; a code matched by no branch is
		// ignored, and the rest of the packet is not read.
		recvPacket.Read( out recvType );

		if ( recvType == (int)(MAIL_OPERATIONS.RQST_LIST) )
		{
			HandleRqstMailList( recvPacket );    
			// Only the list reply raises an event here; the other handlers raise their own or
			// none.
			MPEventManager.Instance.AddNewEvent( MPETypes.MAIL_REQ_LIST );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.RECEIVE_MAIL) )
		{
			HandleReceiveMail( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.DELETE_MAIL) )
		{
			HandleDeleteMail( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.RECEIVE_MAIL_ATTACH) )
		{
			HandleReceiveMailAttach( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.RECEIVE_MAIL_ATTACH_ALL) )
		{
			HandleReceiveMailAttaches( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.RECEIVE_MAIL_MONEY) )
		{
			HandleReceiveMailMoney( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.SEND_MAIL) )
		{
			HandleSendMail( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.SEND_BACK_MAIL) )
		{
			HandleMailSendBack( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.NOTIFY_RECEIVER) )
		{
			HandleMailNotifyReceiver( recvPacket );
		}
		else if ( recvType == (int)(MAIL_OPERATIONS.MAIL_NEW_MAIL) )
		{
			HandleMailNewMail( recvPacket );
		}
    }
	public void HandleRqstMailList( NetPacket recvPacket )
	{
		UInt32 mails_num;
		recvPacket.Read( out mails_num );
		
		maillist.Clear();
		
		// 获取 条邮件
		for ( Int32 i = 0; i < (long)mails_num; ++i)
		{
			MailDef.MailListInfo _mail = new MailDef.MailListInfo();
			
			_mail.get(recvPacket);

			maillist.Add( _mail );
		}
		// Sorting right after parsing hands the UI maillist already in Compare order.
		maillist.Sort( Compare );
		RedHintPointMgr.HasMailRedTip(-1);
	}

	//红点排序规则 在邮件类型排序的情况下，先按时间迭代排序 再按是否有附件排序
	public int Compare( UIItemData item1, UIItemData item2 )
	{
		MailDef.MailListInfo	listItem1 = (MailDef.MailListInfo) item1;
		MailDef.MailListInfo	listItem2 = (MailDef.MailListInfo) item2;
		int						result1 = 0;
		int						result2 = 0;
		if ( listItem1.deliver_time > listItem2.deliver_time ) result1++;
		else if ( listItem1.deliver_time < listItem2.deliver_time ) result2++;
		if ( listItem1.hasAttachment > 0 || listItem1.hasMoneys > 0 ) result1 += 2;
		if ( listItem2.hasAttachment > 0 || listItem2.hasMoneys > 0 ) result2 += 2;
		if ( result1 > result2 ) return -1;
		else if ( result1 < result2 ) return 1;
		return 0;
	}

	public void HandleReceiveMail( NetPacket recvPacket )
	{
		int result;
		recvPacket.Read( out result );
		// Result 0 means the body follows and replaces mContent; result 1 shows a hint and reads
		// nothing more. The red tip gets the raw result in every case.
		if( result == 0 )
		{
			mContent.get( recvPacket );
			MPEventManager.Instance.AddNewEvent( MPETypes.MAIL_RECEIVE );
		}
		else if ( result==1 )
		{
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000578), true);
		}
		RedHintPointMgr.HasMailRedTip(result);
	}

	public void HandleDeleteMail( NetPacket recvPacket )
	{
		int result;
		recvPacket.Read( out result );
		
		string tstr = string.Empty;
		if ( result == 0 )
		{
			tstr = DataManager.GetStringLangById(400000579);
		}
		else if ( result == 1 )
		{
			tstr = DataManager.GetStringLangById(400000580);
		}
		else if ( result == 2601 )
		{
			tstr = DataManager.GetStringLangById(98304002);
		}
		// The box pops even for codes not listed above, with an empty string in that case.
		HintUILayer.Instance.PopMsgBox( tstr, true );

		m_GameSession.m_ChatSocialHandler.ShowChatMessage( (int)ChatChannel.CC_SYSTEM, string.Empty, MyHero.Guid, tstr );

		// The list is re-requested after any delete result, so maillist follows the server.
		SendRqstMailList();
	}

    public void HandleReceiveMailAttach(NetPacket recvPacket)
    {
        int result;

        string msg = string.Empty;

        recvPacket.Read(out result);

        if (result == 0)
        {
            // The slot whose attachment matches the claimed guid is cleared; other slots are kept.
            UInt32 mail_id;
            UInt32 attach_guid;
            UInt32 attach_entry;
            
            recvPacket.Read(out mail_id);
            recvPacket.Read(out attach_guid);
            recvPacket.Read(out attach_entry);
            
            // Stops at the first slot whose attachment guid equals the claimed one and lowers
            // has_items by one; if no slot matches, nothing changes.
            for (int i = 0; i < MailDef.MAX_ATTACH_NUM; i++)
            {
                if (mContent.attach[i] != attach_guid) continue;
                mContent.has_items--;
                mContent.attach[i] = 0;
                mContent.attach_slot[i] = 0;
                mContent.attach_type[i] = 0;
                mContent.attach_num[i] = 0;
                break;
            }
        }
        else if (result == 526)
        {
            mContent.has_items = 0;
            mContent.attach[0] = 0;
            mContent.attach_slot[0] = 0;
            mContent.attach_type[0] = 0;
            mContent.attach_num[0] = 0;
            
            msg = DataManager.GetStringLangById(400000582);
            MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eAck), null);
        }
        else if (result == 505)
        {
            mContent.has_items = 0;
            mContent.attach[0] = 0;
            mContent.attach_slot[0] = 0;
            mContent.attach_type[0] = 0;
            mContent.attach_num[0] = 0;

            msg = DataManager.GetStringLangById(400000583);
            MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eAck), null);
        }
        else if (result == 506)
        {
            mContent.has_items = 0;
            mContent.attach[0] = 0;
            mContent.attach_slot[0] = 0;
            mContent.attach_type[0] = 0;
            mContent.attach_num[0] = 0;

            msg = DataManager.GetStringLangById(400000583);
            MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eAck), null);
        }
        else if (result == 502)   // 附件已领取
        {
            msg = DataManager.GetStringLangById(400000130);
            HintUILayer.Instance.PopMsgBox(msg, true);
        }
        
        // msg stays empty for result 0 and for unlisted codes, and is still passed to the chat
        // message.
        m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatChannel.CC_SYSTEM, string.Empty, MyHero.Guid, msg);
	}

	public void HandleReceiveMailAttaches( NetPacket recvPacket )
	{
		// The lock is released first, before any result check, so a failed claim also lets a new
		// take-all request through.
		MyHero.waitMailProcessItem = -1;

		int result;
		string msg = string.Empty;

		recvPacket.Read( out result );

		int has_num;
		recvPacket.Read( out has_num );

		// has_num is subtracted from the count, then that many non-empty slots are cleared in
		// index order. With attach ids [5, 0, 7, 9] and has_num 2, slots 0 and 2 are emptied and
		// slot 3 stays.
		mContent.has_items -= has_num;
		if (has_num != 0)
		{
			for (int i = 0; i < MailDef.MAX_ATTACH_NUM && has_num > 0; i++)
			{
				if (mContent.attach[i] == 0) continue;
				has_num--;
				mContent.attach[i] = 0;
				mContent.attach_slot[i] = 0;
				mContent.attach_type[i] = 0;
				mContent.attach_num[i] = 0;
			}
		}
		// Results 0 and 500 both raise the attach event; the slots above are cleared whatever the
		// result.
		if ( result == 0 || result == 500 )
			MPEventManager.Instance.AddNewEvent( MPETypes.MAIL_GET_ATTACH );
		else if ( result == 526 )
		{
			msg = DataManager.GetStringLangById( 400000582 );
			MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eAck), null);
		}
		else if ( result == 505 )
		{
			msg = DataManager.GetStringLangById( 400000583 );
			MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eAck), null);
		}
		else if ( result == 506 )
		{
			msg = DataManager.GetStringLangById( 400000583 );
			MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eAck), null);
		}
		else if ( result == 502 )
		{
			HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 400000130 ) , true );
			msg = DataManager.GetStringLangById( 400000130 );
		}

		m_GameSession.m_ChatSocialHandler.ShowChatMessage( (int)ChatChannel.CC_SYSTEM, string.Empty, MyHero.Guid, msg );

		// The red tip is refreshed on every reply, whichever result arrived.
		SocialForm.Instance.ShowMailRedTip();
	}

    public void HandleReceiveMailMoney(NetPacket recvPacket)
    {
        // Released on every reply, so a new money claim can be sent.
        MyHero.waitMailProcessMoney = -1;

        int result;
        recvPacket.Read(out result);

        string msg = string.Empty;

        if (result == 0)
        {
            UInt32 mail_id;
            UInt32 moneytype;
            recvPacket.Read(out mail_id);
            recvPacket.Read(out moneytype);

            // The loop does not stop at the first match: every slot holding this money type is
            // emptied, and has_moneys drops once per such slot.
            for (int i = 0; i < (int)MailDef.MAX_CURRENCY_NUM; ++i)
            {
                if (mContent.money[i] == moneytype)
                {
                    mContent.money[i] = 0;
                    mContent.money_num[i] = 0;
                    mContent.has_moneys--;
                }
            }
            
            msg = DataManager.GetStringLangById(400000584);
            MPEventManager.Instance.AddNewEvent(MPETypes.MAIL_GET_ATTACH);
        }
        else if (result == 526)
        {
            msg = DataManager.GetStringLangById(400000585);
        }
        
        m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatChannel.CC_SYSTEM, string.Empty, MyHero.Guid, msg);
        
    }

    public void HandleSendMail(NetPacket recvPacket)
    {
        int result;
        recvPacket.Read(out result);

        string msg = string.Empty;

        // Codes 518, 505 and 520 share one string; any other nonzero code pops a box with an empty
        // message.
        if (result == 0)
        {
            msg = DataManager.GetStringLangById(98335280);
            MPEventManager.Instance.AddNewEvent(MPETypes.MAIL_SEND_SUC);
        }
        else if (result == 310)
        {
            msg = DataManager.GetStringLangById(400000587);
        }
        else if (result == 303)
        {
            msg = DataManager.GetStringLangById(400000588);
        }
        else if (result == 518)
        {
            msg = DataManager.GetStringLangById(400000383);
        }
        else if (result == 505)
        {
            msg = DataManager.GetStringLangById(400000383);
        }
        else if (result == 520)
        {
            msg = DataManager.GetStringLangById(400000383);
        }
        
        HintUILayer.Instance.PopMsgBox(msg, true);
        
        m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatChannel.CC_SYSTEM, string.Empty, MyHero.Guid, msg);
    }

	public void HandleMailSendBack( NetPacket recvPacket )
	{

	}

    public void HandleMailNotifyReceiver(NetPacket recvPacket)
    {
        // Parsed the same way as HandleRqstMailList, but raises no MAIL_REQ_LIST event.
        UInt32 mails_num;
        recvPacket.Read(out mails_num);

        maillist.Clear();

        // 获取 条邮件
        for (int i = 0; i < (long)mails_num; ++i)
        {
            MailDef.MailListInfo _mail = new MailDef.MailListInfo();

            _mail.get(recvPacket);

            maillist.Add(_mail);
        }
		maillist.Sort( Compare );
		RedHintPointMgr.HasMailRedTip( -1 );
	}

	public void HandleMailNewMail( NetPacket recvPacket )
	{
		// The packet body is not read; only the red tip is refreshed.
		RedHintPointMgr.HasMailRedTip( -1 );
	}
	#endregion
}
