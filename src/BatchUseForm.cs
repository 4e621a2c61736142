/*
 * Lets the player pick how many of one stacked item to use, then sends one use request for that
 * count. SetItem stores the item, and OnReset fills in the icon, quality, stack count and tip,
 * then sets the count to the whole stack. The input box, the slider and the plus and minus buttons
 * all write the shared resultNum and copy it into each other. The isCloseInput and isCloseSlider
 * flags make a handler return once when the change came from the other control. Confirm sends the
 * request, updates the bag's sell list and grid, and closes this form and the game-tip form.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoTable;

public class BatchUseForm : ZalleVik.TableForm
{
    /// <summary>
    /// Awake sets this to the most recently awakened instance.
    /// </summary>
    public static BatchUseForm Instance = null;
    //道具
    public UISprite sp_icon;
    public UISprite sp_quality;
    public UILabel lbl_num;
    //信息
  

    public UILabel lbl_tip;

    Item itemData;
    public Transform[] buttons;
    /// <summary>
    /// The count to use. Every handler that writes it keeps it between 1 and the stack size.
    /// </summary>
    public uint resultNum;
    public UIInput input;
    public UISlider slider;

    /// <summary>
    /// When a flag is true, the matching change handler clears it and returns once, so a value
    /// written by code does not loop back.
    /// </summary>
    bool isCloseInput;
    bool isCloseSlider;

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void Awake()
    {
        base.Awake();
        DataManager.ChangeButton(buttons);
        Instance = this;
    }

    public void SetItem(Item pItem)
    {
        // OnReset reads itemData, so it must be set before the form resets. A null item leaves the
        // display unchanged.
        itemData = pItem;
        Dirty();
    }


    void Show(uint itemId, uint num =1)
    {
        DataManager.GetItemIconPath(itemId, sp_icon);
        DataManager.GetItemQualitySprite(itemId, sp_quality);
        // The label shows the whole stack size. num only feeds the formatted tip text.
        lbl_num.text = string.Format("{0}", itemData.GetOverlap());
        lbl_tip.text = string.Format(DataManager.GetStringLangById(510000911), num);
    }

    void OnClickConfirm()
    {
        // An empty box means no count is chosen, so no use request is sent.
        if(input.value ==string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349));
            return;
        }

        //使用
        Hero.MyHero.GameServerSession.m_ItemHandler.SendUseItem(itemData.GetSlot(), itemData.GetGuid(), null, resultNum);
        // Runs right after sending and uses the local stack size, so it does not wait for a reply
        // from the server.
        SetResidueItem();

        BagForm.Instance.UpdateSellGrid();

        OnClickClose();
       
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_GAMETIP);
      
    }
    void SetResidueItem()
    {
        // Both values are unsigned, so leftCount is never below zero and this test only matches an exact
        // zero.
        uint leftCount = itemData.GetOverlap() - resultNum;
        // Example: a stack of 5 with resultNum 5 gives 0, and the item leaves the bag's sell list.
        // With resultNum 3 the item stays.
        if(leftCount <=0)
        {
            if( BagForm.Instance.sell_rightList.Contains(itemData))
            {
                BagForm.Instance.sell_rightList.Remove(itemData);
            }
        }

    }



    protected override void OnOpen()
    {
        base.OnOpen();

    }

    protected override void OnReset()
    {
        base.OnReset();
        if (itemData!=null)
        {
            uint itemId = itemData.GetItemId();
            Show(itemId, itemData.GetOverlap());
            uint max = itemData.GetOverlap() > 1 ? itemData.GetOverlap() : 1;
            ResetInput();
        }
    }
    void ResetInput()
    {
        isCloseSlider = false;
        isCloseInput = false;
        // Starts at the full stack, which matches a slider value of 1.
        resultNum = itemData.GetOverlap();
        input.value = resultNum.ToString();
        isCloseSlider = true;
        slider.value = 1;
        isCloseSlider = false;
    }

    public void InputNumChange()
    {
        if(input.value ==string.Empty)
        {
            slider.valueNotOnChange = 0;
            return;
        }
        if(isCloseInput)
        {
            isCloseInput = false;
            return;
        }
        // TryParse leaves typedCount at 0 when the text is not a number, and the clamp below turns
        // that into 1.
        int typedCount;
        int.TryParse(input.value, out typedCount);
        if (itemData != null)
        {
            // max is at least 1, even for a stack reported as 0.
            uint max = itemData.GetOverlap() > 1 ? itemData.GetOverlap() : 1;
            if (typedCount<= 1)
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
            // Example: a stack of 20 and an input of 5 give a slider value of 0.25. An input of 25
            // is clamped to 20 and gives 1.0. A count of 1 puts the slider at 0 instead of 0.05.
            if(resultNum ==1)
            {
                slider.value = 0;
            }
            else
            {
                slider.value = resultNum / (float)max;
            }
            isCloseSlider = false;
        }
    }

    public void SliderValueChange()
    {
        if(isCloseSlider)
        {
            isCloseSlider = false;
            return;
        }

        uint max = itemData.GetOverlap() > 1 ? itemData.GetOverlap() : 1;
        // Example: max 10 and a slider value of 0.35 give floor(3.5) = 3. A slider value of 0.05
        // gives 0, which is raised to 1 below.
        resultNum =(uint) System.Math.Floor(max * slider.value);
        if(resultNum<=1)
        {
            resultNum = 1;
        }
        isCloseInput = true;
        input.value = resultNum.ToString();
        isCloseInput = false;
    }

    public void OnClickAddNum()
    {
        if(input.value == string.Empty)
        {
            return;
        }
        resultNum += 1;
        if(itemData!=null)
        {
            uint max = itemData.GetOverlap() > 1 ? itemData.GetOverlap() : 1;
            // Capped at the stack size. Both flags are cleared so that neither handler skips the
            // change to the input.
            if(resultNum>=max)
            {
                resultNum = max;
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
        // Example: at 1 the count drops to 0 and is raised back to 1, so the minus button never
        // goes below one.
        if (resultNum >= 1)
        {
            resultNum -= 1;
            if(resultNum <=1)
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
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_BatchUseForm);
    }


    public override ZalleVik.FormType GetFormType()
    {
        return ZalleVik.FormType.FORM_TYPE_BatchUseForm;
    }
}
