/*
 * Holds activity and prize records that the client fills from server packets and that list slots
 * display. Activity.PacketTo reads the header fields, then the optional personal progress, then a
 * counted run of prizes. It reads them in a fixed order that has to match the sender exactly, and
 * stores each prize as an ActPrize tagged with the activity id. While reading, it also derives
 * isRed, the flag for having something to claim. GetState and GetRewardState compare the server
 * clock with the start time and with either the end or the show-end time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;

public class ActPrize : UIItemData
{
    public uint mId;
    public uint mItemBoxId;
    public uint mActId;
    public uint mConditionValue;
    //当前完成条件
    public string mDes = string.Empty;
    /// <summary>
    /// A state of 2 marks the prize as claimable; that value raises isRed below and enables the
    /// claim button in the prize slot.
    /// </summary>
    public uint mState = 1;
    public ItemBoxDef mItemBox = new ItemBoxDef();
}

public class Activity : UIItemData
{
    public enum State
    {
        NOTOPEN = 0,
        OPEN = 1,
        CLOSE = 2,
    }
    public uint mId;
    public string mName = string.Empty;
    public uint mActivityType;
    public uint mShowType;
    public uint mType;
    public uint mLevelLimit;
    public uint mNpcId;
    public ulong mTimeStart;
    public ulong mTimeEnd;
    public ulong mTimeShowEnd;
    public string mDes = string.Empty;

    public string mDesExtra = string.Empty;
    public string mDesTarget = string.Empty;
    //目标要求
    public uint limitTime;

    //前置完成条件
    public uint mRequireItemId;
    public bool mIsPersonal;
    public uint mCurVal;
    public uint mRemainTime;


    public Treasure treasure;
    public bool isRed = false;

    public List<UIItemData> mPrizes = new List<UIItemData>();

    public void PacketTo(NetPacket pack)
    {
        // A null packet leaves every field as it was.
        if (pack == null)
            return;

        pack.Read(out mId);
        pack.Read(out mActivityType);
        pack.Read(out mShowType);
        pack.Read(out mType);
        
        pack.Read(out mName);
        pack.Read(out mDes);
        pack.Read(out mDesExtra);
        pack.Read(out mDesTarget);
        pack.Read(out mLevelLimit);
        pack.Read(out mNpcId);
        pack.Read(out mTimeStart);
        pack.Read(out mTimeEnd);
        pack.Read(out mTimeShowEnd);
        pack.Read(out limitTime);
        pack.Read(out mRequireItemId);
        pack.Read(out mIsPersonal);
        // Progress and remaining time are present in the packet only for personal activities.
        if (mIsPersonal)
        {
            pack.Read(out mCurVal);
            pack.Read(out mRemainTime);
        }
        uint len = 0;
        pack.Read(out len);
        // mPrizes is appended to and never cleared here, so reading a second packet into the same
        // object adds a second set of prizes.
        isRed = false;
        for (int i = 0; i < len; i++)
        {
            ActPrize prize = new ActPrize();
            pack.Read(out prize.mId);
            pack.Read(out prize.mDes);
            // Each prize record carries a current value that is written to the activity's mCurVal,
            // so after the loop it holds the value from the last prize.
            pack.Read(out mCurVal);
            pack.Read(out prize.mConditionValue);

            pack.Read(out prize.mState);
            pack.Read(out prize.mItemBoxId);
            if (prize.mItemBoxId != 0)
                prize.mItemBox.PacketTo(pack);

            prize.mActId = mId;

            if (!isRed && prize.mState == 2)
            {
                isRed = true;
            }
            mPrizes.Add(prize);
        }
        // The show type is taken from its last two digits, so 1210 and 310 both count as type 10.
        // For type 10 the flag is dropped once progress has reached limitTime. With limitTime 5,
        // an mCurVal of 5 or 7 gives Max(0, 0 or -2) = 0 and clears it, while an mCurVal of 3
        // gives 2 and keeps it.
        uint showType = mShowType % 100;
        if (isRed && showType == 10)
        {
            uint countLimit = limitTime;
            if (Mathf.Max(0, (int)countLimit - (int)mCurVal) == 0)
            {
                isRed = false;
            }
        }
    }

    //活动状态
    public State GetState()
    {
        // Start and end are cut to uint, converted the same way as the server time, and compared
        // by sign. A start still ahead gives NOTOPEN; otherwise an end still ahead gives OPEN;
        // else CLOSE. A start exactly equal to now counts as started.
        DateTime dtStart = UnityHelper.ConvertIntDatetime((uint)mTimeStart);
        DateTime dtEnd = UnityHelper.ConvertIntDatetime((uint)mTimeEnd);
        //活动还未开启
        if ((dtStart - UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime)).TotalSeconds > 0)
        {
            return State.NOTOPEN;
        }
        if ((dtEnd - UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime)).TotalSeconds > 0)
        {
            return State.OPEN;
        }
        return State.CLOSE;
    }

    //活动奖励的时间
    public State GetRewardState()
    {
        // Same rule as GetState, except that the window closes at the show-end time rather than
        // the activity end.
        DateTime dtStart = UnityHelper.ConvertIntDatetime((uint)mTimeStart);
        DateTime dtEnd = UnityHelper.ConvertIntDatetime((uint)mTimeShowEnd);
        //活动还未开启
        if ((dtStart - UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime)).TotalSeconds > 0)
        {
            return State.NOTOPEN;
        }
        if ((dtEnd - UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime)).TotalSeconds > 0)
        {
            return State.OPEN;
        }
        return State.CLOSE;
    }

    public bool IsRealActivity()
    {
        // True only when bits 1 and 4 are both clear: mType 2 or 8 passes, while 1, 5 or 6 do not.
        return ((mType & 1) == 0 && (mType & 4) == 0);
    }
}
