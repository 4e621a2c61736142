/*
 * Defines mail limits, codes and two records that cross the network through a NetPacket:
 * MailListInfo for a mailbox summary row and MailContent for a full letter. In each record, get
 * reads the fields and put writes them in one shared order, which must match the other side
 * exactly. After reading, MailContent.get recomputes has_items from the attachment slots.
 */
using System;
using ZalleVik;

public class MailDef
{
    /// <summary>
    /// These are public static fields, not constants. MailContent uses MAX_ATTACH_NUM and
    /// MAX_CURRENCY_NUM both to size its arrays and to bound its loops, so changing them after a
    /// MailContent is built makes those loops index past the arrays and throw.
    /// </summary>
    public static uint MAX_MAILS_IN_BOX = 50;
    public static uint MAX_SYSTEM_GUID = 100;
    public static uint MAX_ATTACH_NUM = 5;
    public static uint MAX_CURRENCY_NUM = 3;
    
    /// <summary>
    /// Members after MAIL_TYPE_AUCTIONHOUSE_USE_MESSAGEID take 6 to 9 implicitly, so
    /// MAIL_TYPE_COUNT is 10. Inserting a member shifts every later value.
    /// </summary>
    public enum MAIL_TYPE
    {
        MAIL_TYPE_NORMAL = 0,
        MAIL_TYPE_AUCTIONHOUSE = 1,  // 拍卖行
        MAIL_TYPE_RUNE = 2,//符石
        MAIL_TYPE_SYSTEM = 3,      // For new system only 新建的系统邮件类型
        MAIL_TYPE_SERVER_MESSAGE = 4, // 叛逃市场发送的消息
        MAIL_TYPE_AUCTIONHOUSE_USE_MESSAGEID = 5,//发送的文本使用字段拍卖行数据库ID，客户端自行处理
        MAIL_TYPE_SYS_DELUPDATE,
        MAIL_TYPE_SYS_EXC,
        MAIL_TYPE_SYS_REWARD,
        MAIL_TYPE_GANG,
        MAIL_TYPE_COUNT,
    };

    public class MailListInfo : UIItemData
    {
        public int id;
        public int type;
        public string sender;
        public string subject;
        public int ischecked;
        public int hasAttachment;
        public int hasMoneys;
        public uint expire_time;
        public uint deliver_time;

        public MailListInfo()
        {
        }

        /// <summary>
        /// Reads the nine fields in declaration order. The field's type chooses which Read overload
        /// is called, so changing a field's type changes what must arrive from the sender.
        /// </summary>
        public void get(NetPacket pack)
        {
            pack.Read(out id);
            pack.Read(out type);
            pack.Read(out sender);
            pack.Read(out subject);
            pack.Read(out ischecked);
            pack.Read(out hasAttachment);
            pack.Read(out hasMoneys);
            pack.Read(out expire_time);
            pack.Read(out deliver_time);
        }

        public void put(NetPacket pack)
        {
            pack.Write(id);
            pack.Write(type);
            pack.Write(sender);
            pack.Write(subject);
            pack.Write(ischecked);
            pack.Write(hasAttachment);
            pack.Write(hasMoneys);
            pack.Write(expire_time);
            pack.Write(deliver_time);
        }
    };

    public class MailContent
    {
        public int id;
        public int type;
        public UInt32 sender_guid;
        public string receiver;
        public string subject;
        public string body;
        public int has_items;
        public int has_moneys;
        public uint expire_time;
        public uint deliver_time;
        public UInt32[] money;
        public UInt32[] money_num;
        public int ischecked;
        public int can_return;
        public UInt32[] attach;
        public int[] attach_slot;
        public int[] attach_type;
        public int[] attach_num;

        /// <summary>
        /// Every slot starts empty: attachment id and count 0, slot -1 and type MAT_REAL_ITEM, with
        /// all currency entries 0. An unread MailContent therefore describes a letter with no
        /// attachments or money.
        /// </summary>
        public MailContent()
        {
            money=new UInt32[MAX_CURRENCY_NUM];
            money_num=new UInt32[MAX_CURRENCY_NUM];
            attach=new UInt32[MAX_ATTACH_NUM];
            attach_slot=new int[MAX_ATTACH_NUM];
            attach_type=new int[MAX_ATTACH_NUM];
            attach_num=new int[MAX_ATTACH_NUM];

            for (int i = 0; i < (int)MAX_ATTACH_NUM; i++)
            {
                attach[i] = 0;
                attach_slot[i] = -1;
                attach_type[i] = (int)MAIL_ATTACH_TYPE.MAT_REAL_ITEM;
                attach_num[i] = 0;
            }

            for (int i = 0; i < (int)MAX_CURRENCY_NUM; i++)
			{
				money[i] = 0;
				money_num[i] = 0;
			}
        }

        /// <summary>
        /// can_return is read third, right after type, rather than in declaration order. put writes
        /// the same order, and both must match the sender's layout.
        /// </summary>
        public void get(NetPacket pack)
        {

            pack.Read(out id);
            pack.Read(out type);
            pack.Read(out can_return);
            pack.Read(out sender_guid);
            pack.Read(out receiver);
            pack.Read(out subject);
            pack.Read(out body);
            pack.Read(out has_items);
            pack.Read(out has_moneys);
            pack.Read(out expire_time);
            pack.Read(out deliver_time);
            // Currency pairs arrive interleaved: money[0], money_num[0], money[1], money_num[1],
            // and so on for MAX_CURRENCY_NUM entries.
            for (int i = 0; i < (int)MAX_CURRENCY_NUM; i++)
            {
                pack.Read(out money[i]);
                pack.Read(out money_num[i]);
            }
            pack.Read(out ischecked);


            // Each attachment arrives as four consecutive values (id, slot, type, count). With
            // MAX_ATTACH_NUM at 5, that makes twenty reads.
            for (int i = 0; i < MAX_ATTACH_NUM; i++)
            {
                pack.Read(out attach[i]);
                pack.Read(out attach_slot[i]);
                pack.Read(out attach_type[i]);
                pack.Read(out attach_num[i]);
            }

            // has_items is kept only if some slot holds a real or created item with a nonzero id
            // and a nonzero count. Otherwise it is forced to 0. For example, a MAT_CREATE_ITEM
            // slot with id 7 and count 0 does not count. When a slot qualifies, the received value
            // stays as it was.
            bool found = false;
            for (int i = 0; i < MAX_ATTACH_NUM; i++)
            {
                if (attach_type[i] == (int)MAIL_ATTACH_TYPE.MAT_REAL_ITEM 
                    && attach[i] != 0 
                    && attach_num[i] != 0)
                {
                    found = true;
                    break;
                }
                else if (attach_type[i] == (int)MAIL_ATTACH_TYPE.MAT_CREATE_ITEM
                    && attach[i] != 0 
                    && attach_num[i] != 0)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
                has_items = 0;
        }

        /// <summary>
        /// Writes in get's order, including has_items as get may have reset it. Reading a packet
        /// and then writing it back can therefore differ from the bytes first received.
        /// </summary>
        public void put( NetPacket pack )
        {
            pack.Write(id);
            pack.Write(type );
            pack.Write(can_return);
            pack.Write(sender_guid);
            pack.Write(receiver );
            pack.Write(subject );
            pack.Write(body );
            pack.Write(has_items);
            pack.Write(has_moneys);
            pack.Write(expire_time);
            pack.Write(deliver_time);
            for (int i = 0; i < (int)MAX_CURRENCY_NUM; i++)
            {
                pack.Write(money[i]);
                pack.Write(money_num[i]);
            }
            pack.Write(ischecked);


            for (int i = 0; i < MAX_ATTACH_NUM; i++)
            {
                pack.Write(attach[i]);
                pack.Write(attach_slot[i]);
                pack.Write(attach_type[i]);
                pack.Write(attach_num[i]);
            }
        }
    }

    private struct MailListResult
    {
        private int m_mail_id;
        private int m_type;
        private int m_to;
        private int m_hasAttachments;
        private int m_from;
    };

    public enum MAIL_STRING_DEF
    {
        //系统邮件标题
        MAIL_STRING_SENDER_AH = 503,                            //拍卖行邮件
        MAIL_STRING_AH_RESULT_SUCCESS = 504,                    //购买拍卖行物品成功
        MAIL_STRING_AH_RESULT_FAIL = 505,                       //购买拍卖行物品失败
        MAIL_STRING_AH_RESULT_SOLD = 506,                       //拍卖行物品售出
        MAIL_STRING_AH_RESULT_TIMEOUT = 507,                    //拍卖行物品过期
        MAIL_STRING_AH_RESULT_CANCEL = 508,                     //取消拍卖行物品
        MAIL_STRING_RUNE_BUY_SUCCESS = 509,                     //符石购买成功
        MAIL_STRING_SENDER_RUNE_SELLER = 510,                   //符石卖家系统邮件名称
        MAIL_STRING_SENDER_IXTAREX = 511,                      //Ixtarex邮件

        //样本数据
        MAIL_CONTENT_AH_BUY_SUCCESS = 514,                      //购买拍卖行物品成功邮件内容 450022
        MAIL_CONTENT_AH_BUY_FAILED = 515,                       //购买拍卖行物品失败邮件内容 450023
        MAIL_CONTENT_AH_SOLD_SUCCESS = 516,                     //拍卖行物品售出邮件内容    450020
        MAIL_CONTENT_AH_SOLD_TIMEOUT = 517,                     //拍卖行物品过期邮件内容    450021
        MAIL_CONTENT_RUNE_BUY = 518,                            //符石购买系统邮件发送给卖家内容 450024
        MAIL_CONTENT_AH_SELL_CANCELED = 519,                   //用户主动取消拍卖物品邮件内容 450025
    }

    
    /// <summary>
    /// MAIL_SYSTEM_UID_MAX equals the number of ids before it, 0 to 2.
    /// </summary>
    public enum MAIL_SYSTEM_UID{//系统邮件的固定发件人ID
        MAIL_SYSTEM = 0,                                        
        MAIL_AUCTION_HALL = 1,                                  //拍卖行系统UID
        MAIL_RUNE_SELLER = 2,                                   //符石卖家UID
        MAIL_SYSTEM_UID_MAX = 3
    }

    // 对应gamedefine.h中MAIL_RQST_TYPE的各项
    public enum MAIL_RQST_TYPE
    {
        /// <summary>
        /// RQST_MAIL_BEGIN and RQST_MAIL_LIST share 0, so turning 0 back into a name may give
        /// either one. RQST_MAIL_END at 14 is one past RQST_MAIL_RECEIVE_ATTACHES.
        /// </summary>
        RQST_MAIL_BEGIN = 0,
        RQST_MAIL_LIST = 0,
        RQST_MAIL_RECEIVE = 1,
        RQST_MAIL_SEND = 2,
        RQST_MAIL_CHECKNAME = 3,
        RQST_MAIL_CHECKMAILBOX = 4,
        RQST_MAIL_RECEIVE_ATTACH = 5,
        RQST_MAIL_DELETE = 6,
        RQST_MAIL_RECEIVE_MONEY = 7,
        RQST_MAIL_NOTIFY_RECEIVER = 8,
        RQST_MAIL_CHECK_VALID = 9,
        RQST_MAIL_UPDATE_ATTACH_INFO = 10,
        RQST_MAIL_SENDBACK = 11,
        RQST_MAIL_NEW_MAIL = 12,
        RQST_MAIL_RECEIVE_ATTACHES = 13,
        RQST_MAIL_END = 14,
    };

    // 对应gamedefine.h中MAIL_FIELD_INDEX的各项
    public enum MAIL_FIELD_INDEX
    {
        /// <summary>
        /// Indices run from 0 to 27 without gaps. Attachment k, for k from 1 to 5, has its id at 12
        /// + k, its type at 17 + k and its count at 22 + k, so attachment 3 uses 15, 20 and 25.
        /// </summary>
        MFI_ID = 0,
        MFI_MESSAGE_TYPE = 1,
        MFI_SENDER = 2,
        MFI_RECEIVER = 3,
        MFI_SUBJECT = 4,
        MFI_BODY = 5,
        MFI_HAS_ITEMS = 6,
        MFI_EXPIRE_TIME = 7,
        MFI_DELIVER_TIME = 8,
        MFI_MONEY = 9,
        MFI_COD = 10,
        MFI_CHECKED = 11,
        MFI_CAN_RETURN = 12,
        MFI_ATTACH1 = 13,
        MFI_ATTACH2 = 14,
        MFI_ATTACH3 = 15,
        MFI_ATTACH4 = 16,
        MFI_ATTACH5 = 17,
        MFI_ATTACH_TYPE1 = 18,
        MFI_ATTACH_TYPE2 = 19,
        MFI_ATTACH_TYPE3 = 20,
        MFI_ATTACH_TYPE4 = 21,
        MFI_ATTACH_TYPE5 = 22,
        MFI_ATTACH_NUM1 = 23,
        MFI_ATTACH_NUM2 = 24,
        MFI_ATTACH_NUM3 = 25,
        MFI_ATTACH_NUM4 = 26,
        MFI_ATTACH_NUM5 = 27
    }
    /// <summary>
    /// MAT_REAL_ITEM is 0, so a zero-filled type already means a real item. Any value other than 0
    /// or 1 fails both checks in MailContent.get.
    /// </summary>
    public enum MAIL_ATTACH_TYPE
    {
        MAT_REAL_ITEM,
        MAT_CREATE_ITEM
    }
}
