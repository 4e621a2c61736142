using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

/// <summary>
/// Mentor entry for display lists; it holds plain fields and is filled elsewhere.
/// </summary>
public class SocialMasterInfo : UIItemData
{
    public UInt32 state;                //师父在线状态
    public UInt32 guid;					//师父ID
    public String name;					//师父名字    
    public Byte lv;					    //师父等级
    public UInt32 cls;					//师父职业
    public Int32 CurApprenticeCount;    //当前徒弟数量
	public Int32 CurChushiCount;		//当前处世徒弟数量
    public UInt32 FriendScore;          //师父的推荐好友度
    public String masterdes;            //师父的宣言

    public UInt32 fighting;             //战力
    public UInt32 lastOnlineTime;       //最近上线时间

    public UInt32 weapon;               //武器
    public UInt32 weaponeffectid;       //武器光效ID
    public UInt32 wing;                 //翅膀
    public UInt32 wingeffect;           //翅膀光效ID
}

/// <summary>
/// Apprentice entry; guid is 64-bit here while the mentor guid is 32-bit.
/// </summary>
public class ApprenticeInfo : UIItemData
{
    public UInt64 guid;         //徒弟ID
    public String name;         //徒弟名字
    public Byte lv;             //徒弟等级
    public UInt32 friendscore;  //徒弟友好度
    public Boolean online;      //徒弟是否在线
    public Byte taskcount;      //当前可领任务数量
    public UInt32 cls;          //职业
    public UInt32 lastOnlineTime;//徒弟最后在线时间

    public UInt32 weapon;      //武器
    public UInt32 weaponEffect;//武器光效ID
    public UInt32 wing;        //翅膀
    public UInt32 wingEffect;  //翅膀光效ID
}
public class MyMasterInfo
{
	public UInt32 masterguid; //师父
	public Boolean canAcceptApprentice;       //是否可以收徒
	public UInt32 shidescore;  //拜师度
	public UInt32 shishengSore;

	public UInt32 shoutuCD;  //收徒CD
	public UInt32 baishiCD;  //拜师CD

	/// <summary>
	/// Keyed by apprentice id; the byte value is a quest entry per apprentice.
	/// </summary>
	public Dictionary<UInt32, Byte> mapStudIdQuest = new Dictionary<uint, byte>(); //带给学生的任务
}

/// <summary>
/// value0 and value1 carry data whose meaning depends on type.
/// </summary>
public class SocialHistory : UIItemData
{
	public UInt32 type;      // 历史记录类型
	public String name;      // 产生历史记录的玩家名字
	public UInt32 value0;    // 变量1 
	public UInt32 value1;    // 变量2
	public UInt32 time;      // 历史发生时间
}
