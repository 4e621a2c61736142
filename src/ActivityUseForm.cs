/*
 * A quantity picker for either an item or a currency type: SetItem records the target, the upper
 * limit and a callback, then calls Dirty(). OnReset draws the icon and labels and starts the count
 * at 1. The text input, the slider and the plus and minus buttons all keep resultNum between 1 and
 * the limit and mirror it into each other. The two guard flags stop a value written by one handler
 * from being processed again by the other. Confirm closes the form and then passes resultNum to
 * the stored callback.
 */
using System;
using UnityEngine;
using ZalleVik;

public class ActivityUseForm : TableForm 
{
	public static ActivityUseForm Instance;
	public UISprite sp_icon;
	public UISprite sp_quality;
	public UILabel lbl_num;
	public UILabel lbl_tip;
	public UILabel ok_lbl;
	Item itemData;
	CurrencyType currencyType;
	/// <summary>
	/// Upper limit for resultNum; values of 0 or 1 are treated as a limit of 1.
	/// </summary>
	uint maxNum;//最大数
	public MyDel myDel;
	public Transform[] buttons;

	public uint resultNum;
	public UIInput input;
	public UISlider slider;
	/// <summary>
	/// Makes the next InputNumChange call return early and clears itself.
	/// </summary>
	bool isCloseInput = false;//是否关闭输入框监听
	bool isCloseSlider = false;//是否关闭slider监听

	/// <summary>
	/// Count shown in lbl_num by Show, set from the lbl_num argument of SetItem.
	/// </summary>
	uint lbl_numObj =1;

	public delegate void MyDel(uint x);

	public override bool IsNeedSetLayer()
	{
		return false;
	}

	public void SetItem(Item pItem,uint num,MyDel del,string okBtn =null, uint lbl_num = 1)
	{
		itemData = pItem;
		currencyType = CurrencyType.eNotCurrency ;
		maxNum = num;
		myDel = del;
		lbl_numObj = lbl_num;
		if(okBtn != null)
		{
			ok_lbl.text  = okBtn;
		}
		Dirty();
	}
	public void SetItem(CurrencyType m_currencyType,uint num,MyDel del,string okBtn =null,uint lbl_num = 1)
	{
		itemData = null;
		currencyType = m_currencyType;
		maxNum = num;
		myDel = del;
		lbl_numObj = lbl_num;
		if(okBtn != null)
		{
			ok_lbl.text  = okBtn;
		}
		Dirty();
	}

	void Show(uint itemId,uint num = 1)
	{
		if (itemData != null)
		{
			DataManager.GetItemIconPath(itemId, sp_icon);
			DataManager.GetItemQualitySprite(itemId, sp_quality);
		}
		else if (currencyType != CurrencyType.eNotCurrency)
		{
			DataManager.GetIconPathByMoneyType(sp_icon, currencyType, true);
			sp_quality.color = DataManager.GetCurrencyQualityTextColor(currencyType);
		}
		lbl_num.text = string.Format("{0}", num);
		// The tip text is a localized format string filled with maxNum.
		lbl_tip.text = string.Format(DataManager.GetStringLangById(510000911u), maxNum);
	}

	#region 按钮点击事件===================================
	void OnClickConfirm()
	{
		// resultNum survives the close, so the callback still receives the chosen count.
		OnClickClose();
		myDel(resultNum);
	}

	#endregion 按钮点击事件===============================

	protected override void OnOpen()
	{
		base.OnOpen();
	}

	protected override void OnReset()
	{
		base.OnReset();
		
		if (itemData != null)
		{
			uint itemId = itemData.GetItemId();
			Show(itemId,lbl_numObj);
			ResetInput();
		}
		else if (currencyType != CurrencyType.eNotCurrency)
		{
			// A currency has no item id, so 0 is passed; Show takes its currency branch because
			// itemData is null.
			Show(0,lbl_numObj);
			ResetInput();
		}
	}

	void ResetInput()
	{
		isCloseSlider = false;
		isCloseInput = false;
		resultNum = 1;
		input.value = resultNum.ToString();
		// Raised around the slider write so that a SliderValueChange caused by it returns early
		// instead of overwriting resultNum.
		isCloseSlider = true;
		slider.value = 0;
		isCloseSlider = false;
	}

	public void InputNumChange()
	{
		if (isCloseInput)
		{
			isCloseInput = false;
			return;
		}

		int typedCount;
		// Unparseable text leaves typedCount at 0, which clamps to 1 below.
		int.TryParse(input.value, out typedCount);

		if (itemData != null || currencyType != CurrencyType.eNotCurrency)
		{
			// With maxNum 10, typing 25 gives resultNum 10 and slider 1.0, and typing 4 gives
			// slider 0.4.
			uint max = maxNum > 1 ? maxNum : 1;

			if (typedCount <= 1)
			{
				resultNum = 1;
			}
			else if (typedCount >= max)
			{
				resultNum = max;
			}
			else
			{
				resultNum = (uint)typedCount;
			}
			input.value = resultNum.ToString();

			isCloseSlider = true;
			if (resultNum == 1)
			{
				// A count of 1 puts the slider at its start instead of 1/max.
				slider.value = 0;
			}
			else
			{
				slider.value = (float)resultNum / max;
			}
			isCloseSlider = false;
		}
	}

	public void SliderValueChange()
	{
		if (isCloseSlider)
		{
			isCloseSlider = false;
			return;
		}

		uint max = maxNum > 1 ? maxNum : 1;
		// With max 10 and slider 0.37, floor(3.7) gives 3; a slider value of 0.05 gives 0, which
		// is raised to 1.
		resultNum = (uint)Math.Floor(max * slider.value);
		if (resultNum <= 1)
		{
			resultNum = 1;
		}
		// Stops the input write below from being processed again by InputNumChange.
		isCloseInput = true;
		input.value = resultNum.ToString();
		isCloseInput = false;
	}

	public void OnClickAddNum()
	{
		resultNum += 1;
		if (itemData != null || currencyType != CurrencyType.eNotCurrency)
		{
			uint max = maxNum > 1 ? maxNum : 1;
			// The limit is applied only when an item or currency is set.
			if (resultNum >= max)
			{
				resultNum = max;
			}
			// Both flags are cleared so a change handler raised by the input write runs and moves
			// the slider.
			isCloseSlider = false;
			isCloseInput = false;
			input.value = resultNum.ToString();
		}
	}

	public void OnClickReduceNum()
	{
		if (resultNum >= 1)
		{
			resultNum -= 1;
			// Keeps the count at least 1: from 1, the decrement gives 0, which is then raised back
			// to 1.
			if (resultNum <= 1)
			{
				resultNum = 1;
			}
			isCloseSlider = false;
			isCloseInput = false;
			input.value = resultNum.ToString();
		}
	}

	void OnClickClose()
	{
		// Clearing the target makes a later OnReset draw nothing until SetItem is called again.
		itemData = null;
		currencyType = CurrencyType.eNotCurrency;
		Form.SafeClose(FormType.FORM_TYPE_ActivityUseForm);
	}
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_ActivityUseForm;
	}

	protected override void Awake()
	{
		base.Awake();
		DataManager.ChangeButton(buttons);
		// Exposes this instance through the static Instance field.
		Instance = this;
	}

}
