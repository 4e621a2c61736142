/*
 * Grid cell for one consumable prototype, used by both grids of the medicine panel. OnReset
 * classifies the bound prototype as medicine (type 14) or blood (type 11, subType 7) and fills in
 * its name, description and icons. RefreshCounts then sets the bright or dim look and picks the
 * use or unuse button from the bag count and the hero's eATT_MEDICINE attribute. A click on a
 * blood item leads to EquipItem. A click on a medicine leads to SendMedicineSetting, which is
 * always sent with the current eATT_BLOOD percent.
 */
using UnityEngine;
using ZalleVik;

public class MedicineEquipSlot : UIItemSlot
{
    public UISprite quality;
    public UISprite icon;
    public UILabel num;
    public GameObject addObj;
    public UILabel itemName;
    public UILabel itemDecs;
    public GameObject btnUse;
    public GameObject btnUnuse;

    /// <summary>
    /// Null when nothing is bound or the prototype is neither kind. Every click handler returns
    /// early in that case.
    /// </summary>
    private ItemPrototype data;
    private bool isBlood;
    public GameObject haveObj;
    public GameObject nothaveObj;

    protected override void OnReset()
    {
        base.OnReset();

        data = GetItemData<ItemPrototype>();
        if (data != null)
        {
            if (data.type == 14)
            {
                isBlood = false;
            }
            else if (data.type == 11 && data.subType == 7)
            {
                isBlood = true;
            }
            else
            {
                // Other prototypes clear data, which disables the clicks. The cell's sprites and
                // labels are left as they were.
                data = null;
                return;
            }
            DataManager.GetItemQualitySprite(data.itemId, quality);
            DataManager.GetItemIconPath(data.itemId, icon);
            itemName.text = DataManager.GetItemName(data.itemId);
            itemName.color = DataManager.GetItemQualityTextColor(data.quality);
            itemDecs.text = DataManager.GetItemDescription(data.itemId);
           
          
            RefreshCounts();  
        }
    }

    void RefreshCounts()
    {
        if (data == null)
        {
            return;
        }
        uint count = Hero.MyHero.GetItemStorage().GetItemCountFromBag(data.itemId);
        // With items in the bag the icons are drawn white and the count is shown. With none they
        // are tinted black, the add object appears and both buttons are hidden.
        if (count > 0)
        {
            num.text = count.ToString();
            quality.color = Color.white;
            icon.color = Color.white;
            addObj.SetActive(false);
            haveObj.SetActive(true);
            nothaveObj.SetActive(false);
            // A blood item always offers use. A medicine offers unuse only when it is the id
            // stored in eATT_MEDICINE. The buttons may be unassigned, hence the null checks.
            if (isBlood)
            {
                if (btnUse != null)
                {
                    btnUse.SetActive(true);
                }
                if (btnUnuse != null)
                {
                    btnUnuse.SetActive(false);
                }
            }
            else
            {
                uint medicineId = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_MEDICINE);
                if(medicineId==data.itemId)
                {
                    if (btnUse != null)
                    {
                        btnUse.SetActive(false);
                    }
                    if (btnUnuse != null)
                    {
                        btnUnuse.SetActive(true);
                    }
                }
                else{
                    if (btnUse != null)
                    {
                        btnUse.SetActive(true);
                    }
                    if (btnUnuse != null)
                    {
                        btnUnuse.SetActive(false);
                    }
                }
            }

        }
        else
        {
            num.text = string.Empty;
            quality.color = Color.black;
            icon.color = Color.black;
            addObj.SetActive(true);
            haveObj.SetActive(false);
            nothaveObj.SetActive(true);
            if (btnUse != null)
            {
                btnUse.SetActive(false);
            }
            if (btnUnuse != null)
            {
                btnUnuse.SetActive(false);
            }
        }

    }


    public void OnClickUse()
    {
        if (data == null)
        {
            return;
        }

        uint count = Hero.MyHero.GetItemStorage().GetItemCountFromBag(data.itemId);
        if (count <= 0)
        {
            return;
        }


        if (isBlood)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItemById(this.data.itemId);
            if (item != null)
            {
                //根据优先级使用新装备，更换原装备
                if (Hero.MyHero.GetItemStorage().GetItem(7) == null)
                {
                    Hero.MyHero.GetItemStorage().EquipItem(item);
                }
                else
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(97100603), DataManager.GetCommandName(CommandName.eOK), (MessageBox messageBox) =>
                    {
                        Hero.MyHero.GetItemStorage().EquipItem(item);

                    }, DataManager.GetCommandName(CommandName.eCancel), null);
                }
            }
        }
        else
        {
            ItemPrototype pProto;
            // The level check reads the shared template list rather than the bound data. A missing
            // entry shows a message and stops.
            ItemPrototype.mTemplateList.TryGetValue(data.itemId, out pProto);
            if (pProto == null)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000489), true);//未知错误
                return;
            }
            // A hero below levelLimit gets a message and no request is sent.
            if (Hero.MyHero.GetLevel() < pProto.levelLimit)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98319111), true);
                return;
            }
            uint percent = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_BLOOD);
            Hero.MyHero.GameServerSession.SendMedicineSetting(data.itemId, percent);
        }


    }

    public void OnClickUnuse()
    {
        if (data == null)
        {
            return;
        }

        if (!isBlood)//血燕没有不使用
        {
            uint percent = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_BLOOD);
            // Sends medicine id 0 with the current percent; SetEquipedMedicine treats id 0 as
            // nothing equipped.
            Hero.MyHero.GameServerSession.SendMedicineSetting(0, percent);
        }
    }

    public void OnClickAdd()
    {
        // The guide view opens only when mapInfo is set and its maptype is not 10; otherwise the
        // click does nothing.
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
        {
            if (data == null)
            {
                return;
            }
            ItemGuideView guideView = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
            guideView.Show(data.itemId);
        }
    }

}
