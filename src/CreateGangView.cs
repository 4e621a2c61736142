/*
 * Collects a gang name, a notice and a flag icon, checks them on the client, and sends a
 * create-gang request through the hero's gang handler. OnOpen clears the inputs and the flag
 * choice and fills the flag grid. OnReset loads the title and description text from the FAQ
 * template list, and SetGangFlag records the chosen flag. OnClickCreateGang runs its checks in a
 * fixed order and stops at the first failure with a message box.
 */
using System.Text.RegularExpressions;
internal class CreateGangView : ZalleVik.TableForm
{
    public UIInput GangName;

    public ZalleVik.UIItemGrid gangFlagIconGrid;

    public UIInput gangNotice;

    public static CreateGangView Instance;

    public UILabel labelName;
    public UILabel labelDes;


    /// <summary>
    /// A value of -1 means no flag is chosen, and OnClickCreateGang refuses to send while it is
    /// still -1.
    /// </summary>
    private int gangFlagIconSelect = -1;

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void SetGangFlag(int flag)
    {
        gangFlagIconSelect = flag;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        GangName.value = string.Empty;
        gangFlagIconSelect = -1;
        gangNotice.value = string.Empty;

        // The grid fills 16 flag slots before the automatic selection, so that selection has slots
        // to pick from.
        gangFlagIconGrid.RefreshSlots(16);
        gangFlagIconGrid.SelectAutoItemSlot();
        Dirty(false);
    }

    protected override void OnReset()
    {
        base.OnReset();

        foreach (FAQ faq in FAQ.mTemplateList)
        {
            FAQ gangtext = faq;
            // Every matching template overwrites the labels, so the last match wins, and name and
            // content must hold numeric ids for uint.Parse.
            if (gangtext.formtype == 6 && gangtext.type == 28)
            {
                labelName.text = DataManager.GetStringLangById(uint.Parse(gangtext.name));
                labelDes.text = DataManager.GetStringLangById(uint.Parse(gangtext.content));
            }
        }
    }


    void OnClickCreateGang()
    {
        if (Hero.MyHero.m_gang != null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000234), true);
            return;
        }

        if (!UnityHelper.CheckCanEnter(7, true)) return;

        // For example, with 320 of money type 3 the buy form asks for 500 - 320 = 180. The
        // unsigned subtraction cannot wrap, because this branch needs money < 500.
        uint money = (uint)Hero.MyHero.GetMoney(3u);
        if (money < 500)
        {
            BuyForm buyForm = (BuyForm)ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_BUY);
            buyForm.Show(3u, 8, 500 - money);
        }
        else
        {
            if (GangName.value.Length <= 0 || GangName.value.Trim() == string.Empty)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001310), true);
                return;
            }

            if (GangName.value.Length > 14)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001311), true);
                return;
            }

            //字符不合法
            string withoutLower = Regex.Replace(GangName.value, "[a-z]", string.Empty);
            string withoutLetters = Regex.Replace(withoutLower, "[A-Z]", string.Empty);
            string withoutDigits = Regex.Replace(withoutLetters, "[0-9]", string.Empty);
            string withoutHanzi = Regex.Replace(withoutDigits, "[一-龥]", string.Empty);
            // After ASCII letters, digits, CJK ideographs and the Hangul range up to U+D7FF are
            // removed, any leftover character rejects the name, so "Ab_1" leaves "_".
            string leftover = Regex.Replace(withoutHanzi, "[가-\uD7FF]", string.Empty);

            if (leftover != string.Empty)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000361), true);
                return;
            }

            //未选择
            if (gangFlagIconSelect == -1)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001312), true);
                return;
            }

            // The flag index is narrowed to a byte for the request.
            Hero.MyHero.GameServerSession.m_GangHandler.SendCreateGang(GangName.value, (byte)gangFlagIconSelect, gangNotice.value);
        }
    }
}
