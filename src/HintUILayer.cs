/*
 * Shows transient hints: stacked or single bubble messages, batched item-gain bubbles, a
 * combat-power popup, floating head tips and pickup texts, with object pools for the bubble,
 * head-tip and pickup forms. Awake publishes the instance for static access. Item lists are
 * gathered into at most two batches in m_data. A half-second Invoke starts the WaitExc coroutine,
 * which shows the first batch and then runs on to the next. Close returns queued objects to their
 * pools, releases the pools and destroys the lazily created single box and power form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class HintUILayer : UILayerStack
{
    private const int QueueSize = 10;

    private static HintUILayer mInstance = null;

    /// <summary>
    /// Pooled bubbles in the order they were shown; DeQueue returns the oldest to the pool.
    /// </summary>
    private Queue<BubblingBox> lstRefBox = new Queue<BubblingBox>();

    [HideInInspector]
    public string oldText = string.Empty;
   
    // 对战力数值上的引用
    private FightValue m_FightValueForm;
    private BubblingBoxOnlyOne m_BubblingBoxOnlyOne;

    // 对象池
    public ObjectPoolBase<BubblingBox> _ObjectBubblingBox = new ObjectPoolBase<BubblingBox>(CreatePoolFunc.CreateBubblingBox,CreatePoolFunc.EnterFunc,CreatePoolFunc.DeleteForm);
    public ObjectPoolBase<HeadTip> _ObjectHeadTip = new ObjectPoolBase<HeadTip>(CreatePoolFunc.CreateHeadTip, CreatePoolFunc.EnterFuncHeadTip, CreatePoolFunc.DeleteForm);
    public ObjectPoolBase<PickItemTip> _ObjectPickItemTip = new ObjectPoolBase<PickItemTip>(CreatePoolFunc.CreatePickItemTip, CreatePoolFunc.EnterFunc, CreatePoolFunc.DeleteForm);
    
 
    /// <summary>
    /// True while WaitExc is showing a batch. PopMsgBox uses it to choose whether new items join
    /// the pending batch or the one after it.
    /// </summary>
    private bool m_started;

    /// <summary>
    /// Index 0 is the batch being shown or about to be shown, and index 1 is the one queued after
    /// it.
    /// </summary>
    private List<List<UIItemData>> m_data = new List<List<UIItemData>>();

    public static HintUILayer Instance
    {
        get { return mInstance; }
    }

    private void Awake()
    {
        mInstance = this;     
    }

    /// <summary>
    /// 出列
    /// </summary>
    public void DeQueue()
    {
        if (lstRefBox.Count == 0)
        {
            return;
        }

        BubblingBox form = lstRefBox.Dequeue();
        _ObjectBubblingBox.FreeObj(form);
    }
    /// <summary>
    /// 获取施法进度form
    /// </summary>
    /// <returns></returns>
    public CastbarForm GetCastbarForm()
    {
        return PushFormSingle(FormType.FORM_TYPE_CASTBARFORM) as CastbarForm;
    }
    /// <summary>
    /// 获取滚动新闻
    /// </summary>
    /// <returns></returns>
    public ScrollingNewsForm GetScrollingForm()
    {
        return PushFormSingle(FormType.FORM_TYPE_SCROLLTEXT) as ScrollingNewsForm;
    }

    public void Close()
    {
        // Drains through DeQueue so each box goes back to the pool before the pools are released
        // below.
        while (lstRefBox.Count > 0)
        {
            DeQueue();
        }

        lstRefBox.Clear();

        // 清空头上的提示信息
        while (HeadTip.headTipList.Count > 0) {
            // HeadTip's queue is static, so it is emptied here or it would still hold popups from
            // a pool that is about to be released.
            _ObjectHeadTip.FreeObj(HeadTip.headTipList.Dequeue());
        }
        HeadTip.headTipList.Clear();
        
        // 释放对象池里对象
        _ObjectHeadTip.Release();
        _ObjectBubblingBox.Release();
        _ObjectPickItemTip.Release();

        if (null != m_BubblingBoxOnlyOne)
        {
            DestroyImmediate(m_BubblingBoxOnlyOne.gameObject);
            m_BubblingBoxOnlyOne = null;
        }

        if (null != m_FightValueForm)
        {
            DestroyImmediate(m_FightValueForm.gameObject);
            m_FightValueForm = null;
        }
    }
    
    // 弹出只有一个的提示框
    public void PopMsgBox(string text, bool yesOrNo = true)
    {
        if(string.IsNullOrEmpty(text)) {
            return;
        }

        // True reuses the single shared box; false takes a pooled box and stacks it with the
        // others.
        if (yesOrNo)  
        {
            if (null == m_BubblingBoxOnlyOne)
            {
                m_BubblingBoxOnlyOne = CreatePoolFunc.CreateBubblingBoxOne();
            }

            m_BubblingBoxOnlyOne.gameObject.layer = FormManager.Instance.ActiveLayerMask;
            m_BubblingBoxOnlyOne.ShowBox(text, Color.white, true);

        }
        else {
            BubblingBox bub = _ObjectBubblingBox.CreateObj();
            
            lstRefBox.Enqueue(bub);
            bub.transform.parent = this.gameObject.transform;
            bub.Open();
            bub.ShowBox(text);
            bub.gameObject.GetComponent<UIPanel>().depth = 1000;

            // Restacks every queued box by age. With three boxes, the oldest sits at y = 120, then
            // 80, and the newest at 40.
            BubblingBox[] lstForm = lstRefBox.ToArray();
            for (int i = 0; i < lstForm.Length; i++)
            {
                lstForm[i].gameObject.transform.localPosition = new Vector3(0, 40 * (lstForm.Length - i), -1000);
            }
        }
    }

    /// <summary>
    /// 弹出带颜色的文本框
    /// </summary>
    /// <param name="text"></param>
    /// <param name="color"></param>
    public void PopMsgBox(string text, Color color, float x = 0, float y = 0)
    {
        // Unlike the overload above, this one does not filter out empty text, and it places the
        // box at (x, y) on each call.
        if (null == m_BubblingBoxOnlyOne)
        {
            m_BubblingBoxOnlyOne = CreatePoolFunc.CreateBubblingBoxOne();
        }

        m_BubblingBoxOnlyOne.gameObject.layer = FormManager.Instance.ActiveLayerMask;
        m_BubblingBoxOnlyOne.transform.localPosition = new Vector3(x, y, 0);
        m_BubblingBoxOnlyOne.ShowBox(text, color, false);
    }
    //气泡数据
    public void PopMsgBox(List<UIItemData> data)
    {
        if (data.Count == 0){
            return;
        }
        //如果为空，创建一条,存储到的肯定是显示中的下一个
        if (m_data.Count == 0) {
            // The first list is stored itself, not copied, so later merges through AddRange grow
            // the caller's list.
            m_data.Add(data);
        } else {
            //如果该数据已经触发，就把他插入到第二条数据中
            if (m_started) {
                if (m_data.Count != 2) {
                    m_data.Add(data);
                } else {
                    // A later list is merged whole into the queued batch here.
                    m_data[1].AddRange(data);
                }
            } else {
                //如果没有触发，就把他插入到第一条数据中
                m_data[0].AddRange(data);
            }
        }

        // Each call schedules another InvokeCorout after 0.5 s. Calls that land while a batch runs
        // do nothing there, and lists arriving inside the delay merge into the first batch.
        Invoke("InvokeCorout", 0.5f);
    }

    private void InvokeCorout() {
        if(!m_started) {//没有在运行中的就运行起来
            StartCoroutine("WaitExc");
        }
    }

    //运行该条数据
    public IEnumerator WaitExc() {
        m_started = true;

        int i = 0;
        //计算3个一组，最后一个时间间隔再加1.5s
        List<UIItemData> data = m_data[0];
        int n = 0;
        for(i = 0; i < data.Count; i++) {
            UIGameItemData gamedata = data[i] as UIGameItemData;
            // Only UIGameItemData entries are shown; any other entry is skipped without taking a
            // slot or a wait.
            if(gamedata == null) {
                continue;
            }

            BubblingBox bub = _ObjectBubblingBox.CreateObj();
            lstRefBox.Enqueue(bub);
            bub.transform.parent = this.gameObject.transform;
            bub.ShowBox((uint)(gamedata.pItem == null ? 0 : gamedata.pItem.GetItemId()), gamedata.currencyType, gamedata.number);

            n++;
            // Boxes fill three slots from the top. For n = 1, 2, 3, pos is 2, 1, 0, so y = 4, −40,
            // −84, and the fourth box starts over at y = 4.
            int pos = (3 - (n % 3 == 0 ? 3 : n % 3));
            bub.gameObject.transform.localPosition = new Vector3(0, 44 * pos - 84, -1000);
            // Four items take 0.2 + 0.2 + (1.5 + 0.2) + 0.2 s, followed by the 1.3 s tail below.
            if(n % 3 == 0) { //每3条额外等待1.5s
                yield return new WaitForSeconds(1.5f);
            }
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(1.3f);
        //执行该条数据完成，清除掉他
        if(m_data.Count > 0) {
            m_data.RemoveAt(0);
        }
               

        //大于0就说明还有下一条数据（这条肯定执行过）,就继续运行
        if(m_data.Count > 0) {
            // Runs the next batch inside this coroutine. m_started stays true across the
            // hand-over, so no second WaitExc starts meanwhile.
            yield return WaitExc();
        }
        //标记当前为没在运行
        m_started = false;
    }

    //弹出对战力的数值，整屏正上方
    public void PopFightValueBox(int value)
    {
        if (null == m_FightValueForm)
        {
            m_FightValueForm = CreatePoolFunc.CreateFightValue();
            m_FightValueForm.gameObject.SetActive(true);
        }
        m_FightValueForm.gameObject.layer = FormManager.Instance.ActiveLayerMask;
        m_FightValueForm.gameObject.transform.localPosition = new Vector3(0f, -80f, -1000f);
        // Depth scales with the layer number; for example, Layer 3 gives depth 3000.
        m_FightValueForm.gameObject.GetComponent<UIPanel>().depth = Layer * 1000;
        m_FightValueForm.ShowFight(value, 80);
    }

    // 在头部弹出提示信息
    public void PopHeadTip(HeadTipType type, string des, Vector3 vFrom, Vector3 toPos, NUMColor color, bool isHero)
	{
        if (IsTopmostFormInShowByType(FormType.FORM_TYPE_LOADING))
        {
            return;
        }

        // 从对象池取出头顶提示
        HeadTip HTip = _ObjectHeadTip.CreateObj();
        HTip.gameObject.transform.parent = null;
        // NumColor must come before Description, which copies the colour into each digit.
        HTip.NumColor = color;
        HTip.Description = des;
        HTip.Type = type;
        HTip.gameObject.SetActive(true);

	       //执行伤害弹出动画
		HTip.Begin(vFrom, toPos, isHero);
        HeadTip.headTipList.Enqueue(HTip); //添加到队列里
        // Caps the live popups at 15 by returning the oldest to the pool early.
        if (HeadTip.headTipList.Count > 15)
        {
            _ObjectHeadTip.FreeObj(HeadTip.headTipList.Dequeue());
        }
    }

    // 拾取物品，头顶飘提示信息
    public void PopItemTip(string des, Vector3 vFrom, float to, Color color , float posTime, float alphaTime)
    {
         PickItemTip iTip = _ObjectPickItemTip.CreateObj();

         iTip.m_color = color;
         iTip.m_TextMesh.text = des;

         iTip.gameObject.transform.position = vFrom;
         iTip.Open();

         // The end point lies `to` units straight above the start.
         Vector3 endPos = new Vector3(vFrom.x, vFrom.y + to, vFrom.z);

         iTip.Begin(endPos, alphaTime, posTime);

    }

    //弹出境界完成
    public void ShowRealmCompleteForm(RealmPrototype proto,bool isRealmHint){
        RealmCompleteForm form = FormManager.Instance.GetForm("RealmCompleteForm", this.gameObject) as RealmCompleteForm; 

        form.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        // Depth is set only while it is still 0, so a form that already has a depth keeps it when
        // reopened.
        if (form.Depth == 0)
        {
            form.SetDepth(1, Layer * 1000);
        }
        form.Open();
        form.ShowContent(proto, isRealmHint);
    }
}
