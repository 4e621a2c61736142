/*
 * Quantity picker for exchanging the held item given by IntegralActivityMainView.Itemid. Opening
 * fills the quantity with the whole held count, and the plus, minus and text-entry handlers each
 * route their parsed value through ShowMoney, which writes it back to BuyNUM and formats the price
 * label. Confirm re-parses BuyNUM, checks it against the held count, sends the exchange and
 * closes. Unparsable input is swallowed by each handler, leaving the window unchanged.
 */
using System;
using UnityEngine;
using ZalleVik;


public class AddItemWnd : TableForm
{
    public AddItemWnd mInstance;
    public UIInput BuyNUM;

    public UILabel BuyPrice;
    public UILabel lblGoodsName;
    public UIButton m_btn_plus;
    public UIButton m_btn_minus;
    public UISprite iconItem;
    public UISprite iconqulity;
    public UILabel lblItemNum;
    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    protected override void Start()
    {
        base.Start();
        // The delegates bind by method name, so renaming OnClickAdd or OnClickReduce breaks the
        // wiring without a compile error.
        m_btn_plus.gameObject.GetComponent<UIRepeatButton>().onPressListeners.Add(new EventDelegate(this, "OnClickAdd"));
        m_btn_minus.gameObject.GetComponent<UIRepeatButton>().onPressListeners.Add(new EventDelegate(this, "OnClickReduce"));
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // With none held this passes 0, and ShowMoney blanks the price.
        ShowMoney((int)Hero.MyHero.GetItemStorage().GetItemCount(IntegralActivityMainView.Itemid, false));
    }

    protected override void OnReset()
    {
        base.OnReset();
        lblItemNum.text = Hero.MyHero.GetItemStorage().GetItemCount(IntegralActivityMainView.Itemid, false).ToString();
        DataManager.GetItemIconPath(IntegralActivityMainView.Itemid, iconItem);
        DataManager.GetItemQualitySprite(IntegralActivityMainView.Itemid, iconqulity);
        lblGoodsName.text = DataManager.GetItemName(IntegralActivityMainView.Itemid);

    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_BUY);
    }
	
	public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BUY;
    }
	
	void OnClickAdd()
	{
        try
        {
            int count = 0;
            count = int.Parse(BuyNUM.value);
            // Values below 1 count as 1 before the increment, so "0" or "-3" becomes 2.
            if (count < 1)
            {
                count = 1;
            }
            count += 1;
            // An increment past the held count is dropped and the field keeps its old value, e.g.
            // holding 5 with "5" shown stays 5.
            if (count <= (long)Hero.MyHero.GetItemStorage().GetItemCount(IntegralActivityMainView.Itemid, false))
            {
                ShowMoney(count);
            }
        }
        catch (Exception)
        {
        }

    }
    public void OnInputEnter()
    {
        try
        {
            int count = 0;
            count = int.Parse(BuyNUM.value);
            // There is no upper clamp here; confirm rejects amounts above the held count.
            if (count < 1)
            {
                count = 1;
            }
            ShowMoney(count);
        }
        catch (Exception)
        {
        }
    }
    void ShowMoney(int num)
    {
        BuyNUM.value = num.ToString();
        if (num == 0)
        {
            BuyPrice.text = string.Empty;
        }
        else
        {
            BuyPrice.text = string.Format(DataManager.GetStringLangById(510001047u), num);
        }

    }

    void OnClickReduce()
    {
        try
        {
            int count = 0;
            count = int.Parse(BuyNUM.value);
            // Raising 1 or less to 2 makes the result at least 1: "1" stays 1, "5" becomes 4.
            if (count <= 1)
            {
                count = 2;
            }
            count -= 1;
            ShowMoney(count);
        }
        catch (Exception)
        {
        }
    }

	void OnClickBuyConfirm()
	{
        try
        {
            uint buyNum = 0;
            buyNum = uint.Parse(BuyNUM.value);
            // uint.Parse throws on negative text, so this only catches an entered 0.
            if (buyNum <= 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001048u), true);
                return;
            }
            if (buyNum <= (long)Hero.MyHero.GetItemStorage().GetItemCount(IntegralActivityMainView.Itemid, false))
            {
                GameSession.Instance.SendActivityExchangeScore(IntegralActivityMainView.Itemid, buyNum);

                // The window closes right after sending, without waiting for a reply.
                OnClickClose();
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001049u), true);
            }
        }
        catch (Exception)
        {
        }

    }
}
