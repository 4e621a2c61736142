/*
 * A numeric input dialog. The user edits a number through the field and the plus/minus buttons,
 * each change clamped to 1..m_maxNum. On confirm, the field text goes to m_callbk and the form
 * closes. The static Instance points to the most recently awoken form.
 */
using System;

using UnityEngine;


using ZalleVik;

public class NumForm : TableForm
{
    public delegate void CallBackFun(string text);

    public static NumForm Instance;

    public UILabel lblTitle;
    public UIInput m_inpute;
    public UILabel lblInfo;

    /// <summary>
    /// Must be set before confirm is pressed; it receives the clamped field text.
    /// </summary>
    public CallBackFun m_callbk;

    private uint m_inputItemCount = 0; //当前点击物品数量
    public int m_maxNum;

    //点击按钮组合
    public Transform[] buttons;

    protected override void Awake()
    {
        base.Awake();        
        //绑定按钮缩放效果
        DataManager.ChangeButton(buttons);

        Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NUM;
    }


    //窗口 是否影响层级
    public override bool IsNeedSetLayer()
    {
        // Returning false means MainUILayer does not hide the form underneath when this one is
        // pushed.
        return false;
    }

    //关闭按钮
    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_NUM);
    }

    void OnDestroy()
    {
    }

    public void CheckInput()
    {
        // An empty field is left as is, without clamping.
        if (m_inpute.value == string.Empty)
        {
            return;
        }
        uint result = uint.Parse(m_inpute.value);
        SetAndCheckNum(result);
    }



    //确认按钮
    void OnClickEnter()
    {
        if (m_inpute.value == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349u), true);
            return;
        }

        // Clamps the field before its text is passed to the callback.
        CheckInput();

        m_callbk(m_inpute.value);

        OnClickClose();
    }

    /// <summary>
    /// 数据变化处理
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
    }

    public void OnClickAdd()
    {
        if (m_inpute.value == string.Empty)
        {
            return;
        }

        try
        {
            uint realNumber = uint.Parse(m_inpute.value);
            // For example, with m_maxNum 5 and field "5", the result 6 is clamped back to 5. Parse
            // failures are caught and the field keeps its text.
            realNumber++;
            SetAndCheckNum(realNumber);
        }
        catch (Exception)
        {

        }
    }

    public void OnClickReduce()
    {
        if (m_inpute.value == string.Empty)
        {
            return;
        }
        try
        {
            uint realNumber = uint.Parse(m_inpute.value);
            // From "0", the unsigned decrement wraps to 4294967295, which clamps to m_maxNum; from
            // "1", the result 0 clamps to 1.
            realNumber--;
            SetAndCheckNum(realNumber);
        }
        catch (Exception)
        {

        }

    }

    /// <summary>
    /// 检查范围
    /// </summary>
    /// <param name="num"></param>
    private void SetAndCheckNum(uint num)
    {
        // A uint matches only the float overload of Mathf.Clamp, so clamping happens in float and
        // the result is cast back to uint.
        num = (uint)Mathf.Clamp(num, 1, m_maxNum);
        m_inpute.value = num.ToString();
    }
}
