/*
 * Runs a form with two scrolling grids that both list every number from a minimum up to
 * PlayerDef.MAX_PLAYER_LEVEL, so the user picks a value on each side. SetItem stores the minimum
 * and the two default picks, then calls Dirty(true). OnReset rebuilds the shared list and centres
 * each grid on the slot remembered from the last close, or else on the default's index. On close,
 * the two centred values are stored in low-then-high order and TEAM_CHANGE_LV_UPDATE is raised.
 * ResetValues clears the remembered slots so the next reset falls back to the defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;


public class ChangeScView : Form {
    public static ChangeScView Instance;
    public ZalleVik.UIItemGrid leftGrid;//数据表格
    private UICenterOnChild leftCenterSc;
    private ChangeScSlot[] leftItemInfo=null; //根据索引确定所占比为当前数值

    /// <summary>
    /// These values and slots are kept after the form closes. OnReset reuses the slots to restore
    /// each grid's position.
    /// </summary>
    [HideInInspector]
    public uint oldchangeLeftValue = 0;
    [HideInInspector]
    public ChangeScSlot oldLeftSlot = null;

    public ZalleVik.UIItemGrid rightGrid;//数据表格
    private UICenterOnChild rightCenterSc;
    private ChangeScSlot[] rightItemInfo=null; //根据索引确定所占比为当前数值   
    [HideInInspector]
    public uint oldchangeRightValue = 0;
    [HideInInspector]
    public ChangeScSlot oldRightSlot = null;

    /// <summary>
    /// m_min stays 0 until SetItem is called with a non-zero minimum, and OnReset does nothing
    /// while it is 0.
    /// </summary>
    uint m_min;
    uint m_max;
    uint defaultLeft;
    uint defaultRight;
    //初始化list
    public List<ZalleVik.UIItemData> gridData = new List<ZalleVik.UIItemData>();   
	protected override void OnReset () {
        base.OnReset();
        if (m_min != 0)
        {
            gridData.Clear();

            m_max = (uint)PlayerDef.MAX_PLAYER_LEVEL;
            // Each index counts the entries below its default value. With m_min 10 and defaultLeft
            // 15, the values 10 to 14 give index 5, which is the entry holding 15. If the default
            // is at or below m_min, the index stays 0.
            uint l_leftIndex = 0;
            uint r_rightIndex = 0;
            // The upper bound is inclusive, so the list has m_max - m_min + 1 entries. For
            // example, 10 to 60 gives 51 entries.
            for (uint i = m_min; i < m_max + 1; i++)
            {
                ChangeScData lvlData = new ChangeScData();
                lvlData.num = i;
                gridData.Add(lvlData);
                if (i < defaultLeft)//计算移动的索引
                {
                    l_leftIndex++;
                }
                if (i < defaultRight)
                {
                    r_rightIndex++;
                }
            }
            //左边
            leftGrid.DataProvider = gridData;
            //右边
            rightGrid.DataProvider = gridData;

            //左边默认位置关联
            if (oldLeftSlot != null)
            {
                leftCenterSc.CenterOn(oldLeftSlot.transform);
            }
            else
            {
                // The slots are read only after DataProvider is set, and the index assumes that
                // child order matches list order.
                leftItemInfo = leftGrid.GetComponentsInChildren<ChangeScSlot>();
                if (leftItemInfo.Length > 0)
                {
                    leftCenterSc.CenterOn(leftItemInfo[l_leftIndex].transform);
                }
            }

            //右边默认位置关联
            if (oldRightSlot != null)
            {
                rightCenterSc.CenterOn(oldRightSlot.transform);
            }
            else
            {
                rightItemInfo = rightGrid.GetComponentsInChildren<ChangeScSlot>();
                if (rightItemInfo.Length > 0)
                {
                    rightCenterSc.CenterOn(rightItemInfo[r_rightIndex].transform);
                }
            }
        }    
	}
    #region 窗口管理
    protected override void OnClose()
    {
        base.OnClose();
        //+++++左边+++++
        if (leftCenterSc.lastCell)
        {
            // lastCell is the child the centring component last centred on, so it holds the value
            // the user picked.
            oldLeftSlot = leftCenterSc.lastCell.GetComponent<ChangeScSlot>();       
            oldchangeLeftValue = oldLeftSlot.data.num;

            UIScrollView leftscrollView = leftGrid.GetComponent<UIScrollView>();
            if (leftscrollView != null)
            {
                // Both scroll views are reset to the start, so a fresh centring begins from a
                // known position.
                leftscrollView.SetDragAmount(0f, 0f, false);
            }

            //+++++右边+++++
            oldRightSlot = rightCenterSc.lastCell.GetComponent<ChangeScSlot>();
            oldchangeRightValue = oldRightSlot.data.num;

            UIScrollView rightscrollView = rightGrid.GetComponent<UIScrollView>();
            if (rightscrollView != null)
            {
                rightscrollView.SetDragAmount(0f, 0f, false);
            }
            //左右数值大小
            uint changeMin = Math.Min(oldchangeLeftValue, oldchangeRightValue);
            uint changeMax = Math.Max(oldchangeLeftValue, oldchangeRightValue);
            oldchangeLeftValue = changeMin;
            oldchangeRightValue = changeMax;
            // The event is raised after the values are ordered, so listeners read the sorted pair.
            MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_CHANGE_LV_UPDATE);
        }
    }

    public void ResetValues()
    {
        oldchangeLeftValue = 0;
        oldLeftSlot = null;
        oldchangeRightValue = 0;
        oldRightSlot = null;
    }

    /// <summary>
    /// min is the first listed value. left and right are the values centred on when no slot is
    /// remembered.
    /// </summary>
    public void SetItem(uint min,uint left,uint right)
    {
        m_min = min;
        defaultLeft = left;
        defaultRight = right;

        Dirty(true);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CHANGE_SC;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }
    #endregion
    #region 用户操作
    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_CHANGE_SC);
    }


    #endregion
    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void Awake()
    {
        base.Awake();
        // Instance points to the most recently awakened form. The two centring components are
        // fetched here because OnReset and OnClose use them directly.
        Instance = this;
        leftCenterSc = leftGrid.GetComponent<UICenterOnChild>();
        rightCenterSc = rightGrid.GetComponent<UICenterOnChild>();
    }
}
