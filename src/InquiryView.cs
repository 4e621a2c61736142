/*
 * Runs a questionnaire form that shows one question at a time with up to three answer buttons.
 * SetData stores the question list and the end callback and marks the form dirty. OnReset fills
 * the labels for the current step. Each button click records its 0-based choice in the current
 * question's repyId, then either moves to the next question or closes the form and calls the
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InquiryView : ZalleVik.TableForm
{
    public delegate void QuestEndFun();

    public const string VIEW_NAME = "InquiryView";

    public static InquiryView Instance;
    //回调函数
    public QuestEndFun m_callbk;
    //进度
    private QStep m_step;
    //问卷数据
    private List<QuestData> m_lstQ;
    //问卷所有文本
    public UILabel[] lblinfo = new UILabel[4];
    //按钮
    public GameObject[] gbbtn = new GameObject[3];
    //文本索引
    private enum QStep
    {
        Step0 = 0,
        Step1,
        Step2,
        Step3
    }

    public InquiryView() { }

    public void SetData(List<QuestData> data, QuestEndFun callbk)
    {
        m_lstQ = data;
        m_callbk = callbk;
        Dirty(true);
    }

    protected override void Awake() {
        base.Awake();
        Instance = this;
    }

    protected override void OnOpen() 
	{
        base.OnOpen();
        m_step = QStep.Step0;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_INQUIRY;
    }

    private void OnClickClose()
    {
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_INQUIRY);
    }

    void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (m_lstQ == null || m_lstQ.Count == 0)
            return;
        //当前问题
        QuestData now = m_lstQ[(int)m_step];
        //问卷文本替代
        lblinfo[0].text = now.quest;
        //问卷按钮文本替代
        for (int i = 0; i < 3; i++)
        {
            // A null or empty reply hides its button, so a question with replies "Yes", "No", ""
            // shows two buttons; label i+1 is used because label 0 holds the question.
            if (now.repy[i] == null || now.repy[i] == string.Empty)
            {
                NGUITools.SetActive(gbbtn[i], false);
            }
            else
            {
                lblinfo[i + 1].text = now.repy[i];
                NGUITools.SetActive(gbbtn[i], true);
            }
        }
        StartCoroutine(UpDataGrid());
    }

    IEnumerator UpDataGrid()
    {
        // The grid is found from the first button only.
        UIGrid grid = gbbtn[0].GetComponentInParent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
            // The grid is switched off until the end of the frame and back on, with a reposition
            // requested on both sides.
            grid.gameObject.SetActive(false);
            yield return new WaitForEndOfFrame();
            grid.gameObject.SetActive(true);
            grid.repositionNow = true;
        }
    }
    //选项点击
    private void ChooseSave(byte a)
    {
        QuestData now = m_lstQ[(int)m_step];
        now.repyId = a;
        // With 3 questions, steps 0 and 1 advance, while step 2 equals Count-1 and finishes the
        // questionnaire.
        if ((int)m_step < m_lstQ.Count - 1)
        {
            m_step = m_step + 1;
            Dirty(true);
        }
        else
        {
            OnClickClose();
            m_callbk();
        }
    }
    //3个选项回调
    private void OnClickBtn1()
    {
        // Button 1 stores reply index 0.
        ChooseSave(0);
    }

    private void OnClickBtn2()
    {
        ChooseSave(1);
    }

    private void OnClickBtn3()
    {
        ChooseSave(2);
    }
}
