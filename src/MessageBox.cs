/*
 * Modal message box with one or two buttons, an optional toggle and an auto-close countdown. A
 * Construct overload clears old buttons, sets the text and adds button prefabs, recording from
 * each label whether it is the cancel or the OK button. Opening starts a once-per-second ShowTime
 * that counts down from 30 on one of those buttons and closes the box at zero. Closing runs the
 * param[2] response or the cancel listener, and OnClose fires the toggle listener.
 */
using System;
using UnityEngine;
using ZalleVik;

public class MessageBox : AnimationForm {

    //按钮区域的最大宽度
    public float ButtonAreaMaxWith;
    //描述文本
    public UILabel Description;

    public GameObject ButtonPanel;

    //右上角的关闭按钮
    public GameObject closeButton;
    public object[] param;
    public MessageData data;
    private string m_msg;

    private float m_openTime;

    private bool m_bOpen;

    public GameObject toggles;
    public UIToggle tog;
    public UILabel togLab;
    public Response mTogListener;
    public bool isToggleValue = false;

    /// <summary>
    /// Countdown start in seconds. ShowTime runs once a second, so the box closes about 30 s after
    /// opening.
    /// </summary>
    const uint Time_Start = 30;
    uint timediff = 0;

    MessageButton cancelBtn = null;
    MessageButton okBtn = null;

    private float TimeDiff = 20;  //20s后自动消失

    private bool mbshowTime = true;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MEESAGEBOX;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        m_openTime = UnityEngine.Time.time;
        m_bOpen = true;

        timediff = Time_Start;
        // First call at once, then every second until OnClose cancels it.
        InvokeRepeating("ShowTime", 0, 1);
    }

    protected override void OnClose()
    {
      // The toggle listener fires on every close, with the box passed in so it can read
      // isToggleValue.
      if(toggles!=null)
      {
          if ( mTogListener != null )
              mTogListener.Invoke(this);
          mTogListener = null;
         toggles.SetActive(false);
      }
        
        
        base.OnClose();
        CancelInvoke("ShowTime");
        cancelBtn = null;

    }

    private void ShowTime()
    {
        // The countdown needs args: with none it is skipped, and a param[1] of false turns it off.
        // When param[1] is present it must be a bool, since it is cast directly.
        if (param == null)
        {
            return;
        }
        if (param.Length >= 2)
        {
            if (!((bool)param[1]))
            {
                return;
            }
        }
        // timediff is unsigned, so this test is true only at exactly 0.
        if (timediff <= 0)
        {
            OnClickClose();        
        }
        if (cancelBtn == null && okBtn == null)
        {
            return ;
        }
        // A Response in param[2] means the timeout runs that action, so the countdown shows on the
        // OK button, as it does when there is no cancel button; otherwise it shows on cancel.
        if (okBtn != null && (cancelBtn == null || (param.Length >= 3 && param[2] is Response)))
        {
            okBtn.SetTimeDiff(timediff, false);
        }
        else
        {
            cancelBtn.SetTimeDiff(timediff, true);
        }
        timediff--;
    }
    protected override void Update()
	{
		base.Update();
    }

    public void Construct(string des, string b1str, Response b1listener)
    {
        ClearButton();

        m_msg = des;
        // The bracketed prefix is NGUI colour markup applied to the whole text.
        Description.text = string.Format("[3A3A3AFF]{0}", des);
        AppendButton(b1str, b1listener, "btn_confirm");
    }

    public void Construct(string des, string b1str, Response b1listener, params object[] args)
    {
        ClearButton();

        m_msg = des;
        Description.text = string.Format("[3A3A3AFF]{0}", des);
        param = args;
        AppendButton(b1str, b1listener, "btn_confirm");
    }

    /// <summary>
    /// Same as Construct with args, except that the single button is named as cancel.
    /// </summary>
    public void Construct1(string des, string b2str, Response b2listener, params object[] args)
    {
        ClearButton();

        m_msg = des;
        Description.text = string.Format("[3A3A3AFF]{0}", des);
        param = args;
        AppendButton(b2str, b2listener, "btn_cancel");
    }


    public void Construct(string des, string b1str, Response b1listener, string b2str, Response b2listener)
    {
        Construct(des, b1str, b1listener);
        AppendButton(b2str, b2listener, "btn_cancel");
    }
    /// <summary>
    /// Here the second button is added first, so it becomes child 0 and takes the place
    /// ResetMsgButtonPosition gives to the first button.
    /// </summary>
    public void Construct(string des, string b1str, Response b1listener, string b2str, Response b2listener , params object[] args)
    {
        Construct1(des, b2str, b2listener, args);
        AppendButton(b1str, b1listener, "btn_cancel");
    }

    public void SetToggle(string b1str, Response b1listener, bool isTog)
    {
        if ( toggles != null )
        {
            toggles.SetActive(true);
            mTogListener = b1listener;
            tog.value = isTog;
            togLab.text = b1str;
            isToggleValue = isTog;
        }
    }

    public void ToggleValueChange()
    {
        isToggleValue = tog.value;
    }

    // 添加一个按钮
	private void AppendButton(string str, Response listener, string btnname)
	{
		GameObject goBtn;

		//从resourceManager里面读取预制件 
		string path = "Game/MessageButton";
		UnityEngine.Object cmdButton = ResourceManager.Instance.GetBuiltIn(path, typeof(GameObject));
		goBtn = UnityEngine.Object.Instantiate(cmdButton) as GameObject;
			
		MessageButton mb = goBtn.GetComponent<MessageButton>();
		mb.SetPro(str, listener, this); //设置按钮的回调、以及文字

        goBtn.gameObject.name = btnname;

		// 设置按钮目录
		goBtn.transform.parent = ButtonPanel.transform;
        goBtn.transform.localScale = new Vector3(1, 1, 1);

        ResetMsgButtonPosition();

		NGUITools.SetActive(goBtn, true);

        // The label decides the role: the cancel command name or either of two localized strings
        // marks cancel, and any other label marks OK. When several buttons fall in one group, the
        // last one added wins.
        if(str == DataManager.GetCommandName(CommandName.eCancel) || str == DataManager.GetStringLangById(400000614) || str == DataManager.GetStringLangById(400000433))
        {
            cancelBtn = mb;
        }
        else
        {
            okBtn = mb;
        }
	}
    //排序
    void ResetMsgButtonPosition()
    {
        float numsBtn, unitBtn, offsetBtn;
        Transform btnList = ButtonPanel.transform;
        numsBtn = btnList.childCount;
        /*******按钮和物品描述锚点对齐*******/
        if (numsBtn > 0)
        {
            // Buttons are spaced evenly from right to left. With a width of 400 and two buttons,
            // the offset is 200, child 0 sits at x = 100 and child 1 at x = −100.
            offsetBtn = ButtonAreaMaxWith / numsBtn;
            unitBtn = ((ButtonAreaMaxWith - offsetBtn) / 2);
            //设置btnlist下按钮的居中对齐
            for (int b = 0; b < btnList.childCount; b++)
            {
                btnList.GetChild(b).transform.localPosition = new Vector3(unitBtn - b * offsetBtn, 0, -255);
            }
        }

        //如果服务器配置了按钮是否交换的话进行如下修改
        if ((int)DataManager.buttonPos == (int)MessageButtonPosType.Exchange)
        {
            if (numsBtn == 2)
            {
                Vector3 temp = btnList.GetChild(0).localPosition;
                btnList.GetChild(0).localPosition = btnList.GetChild(1).localPosition;
                btnList.GetChild(1).localPosition = temp;
            }
        }
    }

    // 清除所有button
	private void ClearButton()
	{
		if (null != ButtonPanel)
		{
			Transform panel = ButtonPanel.transform;

			for (int i = 0; i < panel.childCount; i++)
			{
				UnityEngine.Object.Destroy(panel.GetChild(i).gameObject);
			}

			// Destroy only takes effect at the end of the frame, so DetachChildren drops
			// childCount to 0 now. Without it, the next AppendButton would still count the old
			// buttons when spacing.
			panel.DetachChildren();
		}
	}

    private void OnClickClose()
	{
        // Kept before closing because OnClose sets cancelBtn to null, which would lose the
        // listener if closing runs OnClose.
        MessageButton tmpCan = cancelBtn;

		SafeClose(FormType.FORM_TYPE_MEESAGEBOX);		// 关闭messageBox窗口
        m_bOpen = false;
		// A Response in param[2] takes the place of the cancel button's listener; only one of the
		// two runs.
		if (null != param && param.Length >= 3 && param[2] is Response)
		{
			Response resp2 = param[2] as Response;
			resp2(this);
		}
        else if(null != tmpCan && null != tmpCan.mListener)
        {
            tmpCan.mListener(this);   
        }

        if (Hero.MyHero != null && Hero.MyHero.Controller != null)
        {
            Hero.MyHero.Controller.m_TutorialComponent.CheckForm(false, true);
        }
	}
}
