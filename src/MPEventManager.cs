using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Event ids shared by the battle and red-hint queues. MPE_MAX caps the range at 255, so new
/// entries belong before MPE_END.
/// </summary>
public enum MPETypes
{
    MPE_NONE = 0,
    MPE_INITSELFPLAYERTEAM,
    MPE_BEGINNETBATTLE,
    MPE_NETPLAYERUPDATE,
    MPE_NETPLAYERDIE,
    MPE_NETPLAYERUPDATEINFO,
    MPE_BEHURTRESULT,
    MPE_BEHURTRESULTBYRESEN,
    MPE_TEAMOVER,
    MPE_HITRESULT,

    MPE_UPDATELOCALSKILLCD,
    MPE_USESKILL1,
    MPE_USESKILL2,
    MPE_USESKILL3,
    MPE_USESKILL4,
    MPE_ADDSKILLPREVIEW,
    MPE_BESTART,
    MPE_BEEND,
    MPE_CHANGEARM,

    MPE_BATTETOVER,   //战斗结束
    MPE_CHALLENGEDESTROYMENBER,  //单挑死亡成员
    MPE_USESKILLSING,    //技能吟唱
    MPE_OPENORCLOSEMESSAGEBOX,

    MPE_UPDATESELFTOWER,    //更新自己的塔
    MPE_UPDATERISK,     //更新风险值
    MPE_CREATECHAT,     //生成头顶聊天框
    MPE_UPDATECD,   //更新技能吟唱时间
    MPE_FIGHTTIME,     //战斗倒计时
    MPE_OPENOUTFITTING,     //开关切换服装界面
    MPE_OPENOROFFFCSDJ,     //开关粉尘电击
    MPE_GETADDEFFECT,   //获得增益效果
    MPE_CANCELADDEFFECT,    //取消招架值
    MPE_REMOVEEFFECT,   //去除减益效果
    MPE_MEDICINE,   //拾取药瓶
    MPE_CREATESKILLNUMBER,  //创建技能伤害数值
    MPE_ISOPENSKILLVIEW,//技能吟唱剩余时间
    MPE_SHOWTEAMSHIP,   //显示指挥官技能状态
    MPE_UPDATELASTSHIPTIME,   //更新指挥官技能
    MPE_UPDATESINGLEKILL,   //显示单杀

    MPE_UPDATECHARGE,   //更新发射器技能充能
    MPE_CREATEMINIMAP,  //创建小地图
    MPE_UPDATECRITICAL,   // 更新暴击值
    MPE_UPDATESTRONGPOINT, //强点通知

    MPE_ADDDEBUFF,
    MPE_REMOVEDEBUFF,
    MPE_BUFFTIMEOVER,
    MPE_ADDHPMP,
    MPE_FORCEVIEWPOS,
    MPE_FORCEVIEWMOUSE,
    MPE_FORCE_MOUSE_RAY,

    MPE_OPPONENT_GETDAMAGE,     //被攻击TIP 提醒

    MPE_CHANGESCENE,

    MPE_TUTORIAL,
    MPE_TUTORIALSKILL,

    MPE_UPDATE_TEAM_DATA,

    //命运的选择
    MPE_FATECHOOSE_BUTTON,
    MPE_FATECHOOSE_BUTTON_STATE,
	MPE_AI_INUSESKILL,
	MPE_AI_OUTUSESKILL,
	MPE_AI_BATTLEEND,
    MPE_AI_INSINGSKILL,
    MPE_AI_OUTSINGSKILL,
    MPE_AI_ADDTENPERCENT,	//增加10%经济 最大经济的倍数
	MPE_END,
	MPE_MAX = 255

}

/// <summary>
/// Payload for one queued event. UID stays 0 when the event was queued without one.
/// </summary>
public class MPEventArgs
{
    public MPETypes Type = MPETypes.MPE_NONE;
    public ulong UID = 0;

}
/// <summary>
/// Process-wide singleton holding two queues. Events are buffered and dispatched later from Update
/// rather than when they are raised.
/// </summary>
public class MPEventManager
{
    public delegate void OnEventHandler(MPEventArgs args);
    public OnEventHandler onMPEvent = null;
	public OnEventHandler onMPRedHintEvent = null;

    private static MPEventManager mInstance = new MPEventManager();
    public static MPEventManager Instance
    {
        get { return MPEventManager.mInstance; }
    }

    /// <summary>
    /// Update never takes this lock, so the queues are only as safe as the threads that call into
    /// them.
    /// </summary>
    private object locker = new object();
    // 事件队列
    private Queue<MPEventArgs> mEventsQueue = new Queue<MPEventArgs>();
    private Queue<MPEventArgs> mtempEventsQueue = new Queue<MPEventArgs>();

	private Queue<MPEventArgs> mRedHintEventsQueue = new Queue<MPEventArgs>();

    public MPEventManager()
    {
    }

    /// <summary>
    /// Clears only the battle queue. Red-hint events already queued are still dispatched.
    /// </summary>
    public void ClearEvent()
    {
        mEventsQueue.Clear();
    }
    public void AddNewEvent(MPETypes nTypes)
    {
        MPEventArgs args = new MPEventArgs();
        args.Type = nTypes;
        mEventsQueue.Enqueue(args);
    }

	public void AddNewRedHintEvent(MPETypes nTypes)
	{
		MPEventArgs args = new MPEventArgs();
		args.Type = nTypes;
		mRedHintEventsQueue.Enqueue(args);
	}
    public void AddNewEvent(MPETypes nTypes,ulong uid)
    {
        MPEventArgs args = new MPEventArgs();
        args.Type = nTypes;
        args.UID = uid;
        mEventsQueue.Enqueue(args);
    }
    public void AddNewEvent(MPEventArgs args)
    {
        mEventsQueue.Enqueue(args);
    }
    /// <summary>
    /// Copies pending events into a temp queue before dispatching them. Enqueueing while a Queue
    /// enumerator is live would throw.
    /// </summary>
    public void Update()
    {
        Queue<MPEventArgs>.Enumerator e1 = mEventsQueue.GetEnumerator();
        while (e1.MoveNext())
        {
            mtempEventsQueue.Enqueue(e1.Current);
        }
        e1.Dispose();
        e1 = mtempEventsQueue.GetEnumerator();
        while (e1.MoveNext())
        {
            if (onMPEvent != null)
            {
                // A handler that raises a new event adds it to mEventsQueue while this loop runs.
                // That event is then wiped by the Clear below, so it never reaches dispatch.
                onMPEvent(e1.Current);
            }
        }
        e1.Dispose();
        mtempEventsQueue.Clear();
        // Clearing after dispatch means each event goes out exactly once per Update, even with no
        // handler attached.
        mEventsQueue.Clear();




		// Red-hint events are enumerated directly, so a red-hint handler must not enqueue another
		// red hint during dispatch.
		e1 = mRedHintEventsQueue.GetEnumerator();
		while (e1.MoveNext())
		{
			if (onMPRedHintEvent != null)
			{
				onMPRedHintEvent(e1.Current);
			}
		}
		e1.Dispose();

		mRedHintEventsQueue.Clear();


    }
}
