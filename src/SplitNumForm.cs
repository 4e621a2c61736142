/*
 * A dialog for choosing how many units of one item to move from BagForm's sell_rightList into
 * sell_centerList. SetItem stores the item and marks the form dirty; OnReset then shows its icon
 * and count and presets the quantity to the item's full sell number. The input box, slider and
 * plus/minus buttons clamp that quantity the same way as the exchange form, with the upper bound
 * set by the item's sell number. On confirm, the amount is taken off the right-hand entry and
 * added to the matching centre entry, and then BagForm's sell grid is refreshed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;

public class SplitNumForm : TableForm 
{
    public static SplitNumForm Instance;

	public UISprite sp_icon;
	public UISprite sp_quality;
	public UILabel lbl_num;
	public UILabel lbl_tip;
    private Item rightData = null;
    public Transform[] buttons;

	public uint resultNum;//出售数量

	public UIInput	input;
    public UISlider slider;

	private bool isCloseInput;
	private bool isCloseSlider;
	
	public override bool IsNeedSetLayer()
	{
		return false;
	}
	/// <summary>
	/// Dirty(true) leads to the OnReset that fills in the display and the quantity.
	/// </summary>
	public void SetItem(Item pItem)
    {
        rightData = pItem;
        Dirty(true);
    }
	public void Show(uint itemId, uint num = 1)
	{
		DataManager.GetItemIconPath(itemId, sp_icon);
		DataManager.GetItemQualitySprite(itemId, sp_quality);

		lbl_num.text = string.Format("{0}", num);
		lbl_tip.text = string.Format(DataManager.GetStringLangById(510000911), num);
	}
	
	/// <summary>
	/// The right-hand list is updated before the centre list; both read the same resultNum.
	/// </summary>
	void OnClickConfirm()
	{
		if (input.value == string.Empty) 
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349), true);
			return;
		}
		
		SetRightItem();
		SetLeftItem();
		BagForm.Instance.UpdateSellGrid();
		
		OnClickClose();
	}
	
	private void SetRightItem()
	{
		// For example, with a sell number of 10 and resultNum 4, the right entry keeps 6. Moving
		// all 10 leaves 0, and the entry is removed.
		uint selectNum = rightData.GetSellNum() - resultNum;
		
		if(selectNum <= 0)
		{
			if(BagForm.Instance.sell_rightList.Contains(rightData))
			{
				BagForm.Instance.sell_rightList.Remove(rightData);
			}
		}
		else
		{
			if(BagForm.Instance.sell_rightList.Contains(rightData))
			{
				rightData.SetSellNum(selectNum);
			}
		}
	}
	
	/// <summary>
	/// Matches centre entries by guid and adds to an existing match. If there is no match, it
	/// creates a new Item copying the prototype, slot and guid, with resultNum as its sell number.
	/// </summary>
	private void SetLeftItem()
	{
		bool isFind = false;
		Item findItem = null;
		
		foreach(Item item in BagForm.Instance.sell_centerList)
		{
			if(item.GetGuid() == rightData.GetGuid())
			{
				isFind = true;
				findItem = item;
				break;
			}
		}
		
		if(isFind)
		{
			findItem.SetSellNum(findItem.GetSellNum() + resultNum);
		}
		else
		{
			Item addItem = new Item();
			addItem.m_pProto = rightData.m_pProto;
			addItem.SetSellNum(resultNum);
			addItem.SetSlot(rightData.GetSlot());
			addItem.SetGuid(rightData.GetGuid());
			BagForm.Instance.sell_centerList.Add(addItem);
		}
	}
	
	protected override void OnOpen()
	{
		base.OnOpen();
	}

	protected override void OnReset()
    {
        base.OnReset();
		Item item = rightData;
        if (item != null)
        {
			uint itemId = item.GetItemId();
            Show(itemId, item.GetSellNum());
			
			uint m = item.GetSellNum() > 1 ? item.GetSellNum() : 1;
			ResetInput();
		}
	}
	//=========================兌換輸入框 start=========================
	void ResetInput()
	{
		// Starts at the whole stack with the slider at its right end, unlike the exchange form,
		// which starts at 1.
		isCloseSlider = false;
		isCloseInput = false;
		
		resultNum = rightData.GetSellNum();
		input.value = resultNum.ToString();

		isCloseSlider = true;
		slider.value = 1;
		isCloseSlider = false;
	}
	
	public void InputNumChange()
	{
		if (input.value == string.Empty) 
		{
			slider.valueNotOnChange = 0;
	        return;
		}

        if (isCloseInput)
		{ 
			isCloseInput = false;
			return;
		}
		
		
		int inputNum;
		int.TryParse(input.value,out inputNum);
		
		if(rightData != null)
		{
			// For example, with m 10, typing 4 sets the slider to 0.4 and typing 50 caps the
			// quantity at 10.
			uint m = rightData.GetSellNum() > 1 ? rightData.GetSellNum() : 1;

			if (inputNum <= 1)
			{
				resultNum = 1;
			}
			else if (inputNum >= m)
			{
				//數量超過上限
				resultNum = m;
			}
			else
			{
				resultNum = (uint)inputNum;
			}
			
			
			input.value = resultNum.ToString();

			isCloseSlider = true;
			
			if(resultNum == 1)
			{
				slider.value = 0;
			}
			else
			{
				slider.value = (float)resultNum / m;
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
		
		// The quantity is floor(m * value) with a minimum of 1. For example, with m 7 and a value
		// of 0.5, it gives 3.
		uint m = rightData.GetSellNum() > 1 ? rightData.GetSellNum() : 1;
		
		resultNum = (uint)Math.Floor(m * slider.value);
		
		if(resultNum <= 1)
		{
			resultNum = 1;
		}
		
		isCloseInput = true;
		
		input.value = resultNum.ToString();
		
		isCloseInput = false;
	}
	public void OnClickAddNum()
	{
		if (input.value == string.Empty) 
		{
			return;
		}
		
		resultNum++;
		if(rightData != null)
		{
			uint m = rightData.GetSellNum() > 1 ? rightData.GetSellNum() : 1;

			if (resultNum >= m)
			{
				//數量超過上限
				resultNum = m;
			}
			
			isCloseSlider = false;
			isCloseInput = false;
			
			input.value = resultNum.ToString();
		}
	}
	public void OnClickReduceNum()
	{
		if (input.value == string.Empty) 
		{
			return;
		}
		
		if(resultNum >= 1)
		{
			resultNum--;
			if(resultNum <= 1)
			{
				resultNum = 1;
			}
			
			isCloseSlider = false;
			isCloseInput = false;
			
			input.value = resultNum.ToString();
		}
	}
	
	//=========================兌換輸入框 end ===========================
	
	void OnClickClose()
	{
		SafeClose(FormType.FORM_TYPE_SPLIT_FORM);
	}
    public override FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_SPLIT_FORM;
    }

    protected override void Awake()
    {
        base.Awake();
        DataManager.ChangeButton(buttons);
        Instance = this;
    }
}
