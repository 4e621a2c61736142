/*
 * Numeric codes for gift message kinds, send results and gift types. Members without explicit
 * values continue counting from the one before.
 */
using ZalleVik;

public class GiftDef
{
	public enum GIFT_MSG_TYPE
	{
		EGMT_SEND_GIFT =0,
		EGMT_RECV_GIFT =1,
		EGMT_REFRESH_GIFT = 2,
		EGMT_SEND_GIFT_RSPS = 3,
		EGMT_RECV_GIFT_CLIENT = 4,
	}

	public enum eSendGiftRetCode
	{
		RET_SUCCESS = 0,
		RET_NUM_NOT_ENOUGH,
		RET_OFFLINE,
	}

	public enum GIFT_TYPE
	{
		EGT_CHARM =0,//魅力礼物
	}

}
