/*
 * A dialog for sending flowers to the player in playerGuidToSend. The count stays at 1 or more and
 * can be changed with the repeat buttons or typed into the input. Each change is written back to
 * both the hint label and the input through RefreshInput. OnSendFlower checks the hero's stock of
 * one item before sending the gift, and for 99 or more flowers it also opens the "Flowers" form to
 * play an effect.
 */
using UnityEngine;
using ZalleVik;

/// <summary>
/// Description of SendFlowerQuest.
/// </summary>
public class SendFlowerQuest : Form
{
    private const int flowMinNum = 1;
    public int flowerMaxNum = 999;

    public int m_flowerNum;
    public GameObject m_btn_add;
    public GameObject m_btn_minus;

    public UILabel hint;
    public ulong playerGuidToSend;

    public UIInput m_input;

    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_SEND_FLOWERS;
    }

    protected override void Awake()
    {
        base.Awake();
        // The repeat buttons call OnPressAdd and OnPressMinus by method name, so renaming those
        // methods breaks the buttons without a compile error.
        m_btn_add.GetComponent<UIRepeatButton>().onPressListeners.Add( new EventDelegate( this, "OnPressAdd" ) );
        m_btn_minus.GetComponent<UIRepeatButton>().onPressListeners.Add( new EventDelegate( this, "OnPressMinus" ) );
        m_flowerNum = 0;
        RefreshInput();
    }

    protected override void Start()
    {
        m_flowerNum = 1;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        m_flowerNum = 1;
        RefreshInput();
    }

    //刷新输入框的文本显示
    private void RefreshInput()
    {
        hint.text = m_flowerNum.ToString();
        m_input.value = hint.text;
    }

    private void OnPressAdd()
    {
        // The add and minus buttons keep the count between flowMinNum and flowerMaxNum. Each
        // accepted step refreshes the displayed text.
        if (m_flowerNum < flowerMaxNum)
        {
            m_flowerNum++;
            RefreshInput();
        }
    }

    private void OnPressMinus()
    {
        if (m_flowerNum > flowMinNum)
        {
            m_flowerNum--;
            RefreshInput();
        }
    }

    /// <summary>
    /// 输入框的Enter按钮点击事件
    /// </summary>
    public void OnInputEnter()
    {
        try
        {
            // If the text cannot be parsed, the exception is swallowed before m_flowerNum is
            // assigned, so the old count and display stay as they were.
            int nNum = System.Convert.ToInt32(hint.text);
            m_flowerNum = nNum;
            // A typed value is clamped to 1..999. For example, 0 or a negative number becomes 1,
            // and 1500 becomes 999.
            if (m_flowerNum <= 0)
                m_flowerNum = flowMinNum;
            else if (m_flowerNum > 999)
                m_flowerNum = 999;

            RefreshInput();
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// 送玫瑰花
    /// </summary>
    public void OnSendFlower()
    {
        if (Hero.MyHero != null && Hero.MyHero.GetItemStorage() != null)
        {
            // The count is checked against the hero's stock of this item. Nothing is sent when the
            // stock is too small or no hero or storage exists.
            uint nFlowerCount = Hero.MyHero.GetItemStorage().GetItemCount(2002004u, false);

            if (m_flowerNum > 0 && m_flowerNum <= nFlowerCount)
            {
                Hero.MyHero.GameServerSession.m_GiftHandler.SendGift(playerGuidToSend, 0, m_flowerNum);

                // Example: 120 flowers opens the form and calls Play(false), and 999 calls
                // Play(true). Counts under 99 send the gift with no effect.
                if (m_flowerNum >= 99)
                {
                    FlowerForm FlowerFormForm = ZalleVik.FormManager.Instance.GetForm("Flowers", null) as FlowerForm;

                    FlowerFormForm.Open();

                    if (m_flowerNum >= 999)
                    {
                        FlowerFormForm.Play(true);
                    }
                    else if (m_flowerNum >= 99)
                    {
                        FlowerFormForm.Play(false);
                    }
                }
            }
            else if (m_flowerNum > nFlowerCount)
            {
                return;
            }
        }
    }


    /// <summary>
    /// 关闭窗口, UI按键事件
    /// </summary>
    private void OnPressClose()
    {
        ZalleVik.Form.SafeClose(this);
    }
}
