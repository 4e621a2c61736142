/*
 * Drives a panel with two grids of consumables, one of medicines and one of blood items, both
 * sorted by level limit. It also shows the equipped medicine, read from the eATT_MEDICINE
 * attribute, and the item held in storage slot 7. While enabled it listens to hero attribute
 * changes and item events and redraws only the affected parts, and opening the panel draws
 * everything once. The slider's percentage reaches the server only through OnClickSetBloodPercent.
 * The toggle stores isSetsq in GameSetting and may equip the lowest-level blood item in the bag.
 * Update redraws a countdown every frame from the slot 7 item.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class MedicineBloodForm : TableForm
{
    //左侧根据等级排序显示模型详情和优先级设定
    public UISprite medicineQuality;
    public UISprite medicineIcon;
    public UIItemGrid medicineGrid;
    public UISprite bloodQuality;
    public UISprite bloodIcon;
    public UILabel bloodNum;
    public UILabel bloodPercentLbl;
    public UISlider bloodPercentSlider;
    public UILabel bloodDesc;
    public UIItemGrid bloodGrid;
    public UIToggle isSetSq;
    public UILabel downTime;
    public UISprite CDspriteBg;

    protected override void Awake()
    {
        base.Awake();

        // Every toggle change runs the auto-equip logic, including the change made by assigning
        // the toggle's value in OnOpen.
        EventDelegate.Add(isSetSq.onChange, OnCheckStatusChange);

    }
	//装备是否补充省钱
    private void OnCheckStatusChange()
    {
        // The setting is stored before the value check, so switching the toggle off is saved too.
        GameSetting.Instance.isSetsq = isSetSq.value;
        
        if (isSetSq.value)
        {
            // Auto-equip runs only when slot 7 is empty or its item's m_starLevel is zero or
            // below.
            Item item = Hero.MyHero.GetItemStorage().GetItem(7);
            if (GameSetting.Instance.isSetsq)
            {
                if (item == null || item.m_starLevel <= 0)
                {
                    //获取血瓶列表按等级从低到高排序 装备第一个可用血瓶
                    List<UIItemData> data = new List<UIItemData>();

                    foreach (var temp in ItemPrototype.mTemplateBloodDic)
                    {
                        data.Add(temp.Value);
                    }
                    // Ascending levelLimit order means the first item the loop accepts is the
                    // lowest-level candidate the bag can supply.
                    data.Sort(SortMedicine);

                    bool isBloodBuff = false;
                    // Each entry is classified in turn. Type 14 is skipped, type 11 with subType 7
                    // is the only kind kept, and anything else is skipped. Example: sorted entries
                    // [type 14 at level 10, type 11/7 at level 20 with 0 in bag, type 11/7 at
                    // level 30 with 2 in bag] equip the level 30 item.
                    for (int i = 0; i < data.Count; i++)
                    {
                        ItemPrototype itemData = data[i] as ItemPrototype;
                        if (itemData != null)
                        {
                            //是药剂还是血燕
                            if (itemData.type == 14)
                            {
                                isBloodBuff = false;
                            }
                            else if (itemData.type == 11 && itemData.subType == 7)
                            {
                                isBloodBuff = true;
                            }
                            else
                            {
                                continue;
                            }
                            if (!isBloodBuff)
                            {
                                continue;
                            }
                            //判别是否存在血瓶
                            uint itemCount = Hero.MyHero.GetItemStorage().GetItemCountFromBag(itemData.itemId);
                            if (itemCount <= 0)
                            {
                                continue;
                            }
                            Item newitem = Hero.MyHero.GetItemStorage().GetItemById(itemData.itemId);
                            Hero.MyHero.GetItemStorage().EquipItem(newitem);
                            // Leaving the loop here means at most one item is passed to EquipItem
                            // per toggle change.
                            break;
                        }
                    }

                }
            }
        }
    }

    void OnEnable()
    {
        //监听属性改动
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += OnSelfValueChanged;
        MPEventManager.Instance.onMPEvent += OnEventChanged;
    }

    void OnDisable()
    {
        //取消监听属性改动
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= OnSelfValueChanged;
        MPEventManager.Instance.onMPEvent -= OnEventChanged;
    }

    void OnSelfValueChanged(uint attId)
    {
        // A medicine change redraws the equipped icon and the grid's use/unuse buttons, then has
        // MainView rerun its automatic use with the new medicine.
        if (attId == (int)enAttrType.eATT_MEDICINE)
        {
            SetEquipedMedicine();
            RefreshMedicineGrid();
            MainView.Instance.AutoUesHpMedicine();
        }
        else if (attId == (int)enAttrType.eATT_BLOOD)
        {
            SetBloodAutoUsePercent();
        }
    }

    void OnEventChanged(MPEventArgs arg)
    {
        // Bag count changes alter which cells show counts and buttons. A storage load or swap can
        // change what sits in slot 7, so the equipped blood view is redrawn as well.
        if (arg.Type == MPETypes.ITEM_REMOVE || arg.Type == MPETypes.ITEM_ADD || arg.Type == MPETypes.ITEM_CHANGE_COUNT)
        {
            RefreshMedicineGrid();
            RefreshBloodGrid();

        }
        if (arg.Type == MPETypes.ITEMSTORAGE_LOAD || arg.Type == MPETypes.ITEMSTORAGE_SWAP)
        {
            SetEquipedBlood();
            RefreshBloodGrid();
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        SetEquipedMedicine();
        SetEquipedBlood();
        SetBloodAutoUsePercent();

        RefreshMedicineGrid();
        RefreshBloodGrid();

        CDspriteBg.gameObject.SetActive(false);
        // Assigning the toggle fires OnCheckStatusChange through its onChange delegate, so opening
        // the panel with isSetsq on can equip a blood item.
        isSetSq.value = GameSetting.Instance.isSetsq;
    }



    void RefreshMedicineGrid()
    {
        List<UIItemData> data = new List<UIItemData>();

        foreach (var temp in ItemPrototype.mTemplateMedicineDic)
        {
            data.Add(temp.Value);
        }
        data.Sort(SortMedicine);
        medicineGrid.DataProvider = data;


    }

    /// <summary>
    /// Comparer shared by both grids and the auto-equip loop, ordering prototypes by levelLimit
    /// ascending. Every entry must be an ItemPrototype. List.Sort is not stable, so entries with
    /// equal levels have no fixed order.
    /// </summary>
    int SortMedicine(UIItemData data1, UIItemData data2)
    {
        ItemPrototype itemData1 = data1 as ItemPrototype;
        ItemPrototype itemData2 = data2 as ItemPrototype;
        return itemData1.levelLimit.CompareTo(itemData2.levelLimit);
    }


    void RefreshBloodGrid()
    {
        List<UIItemData> data = new List<UIItemData>();
      
        foreach (var temp in ItemPrototype.mTemplateBloodDic)
        {
            data.Add(temp.Value);
        }

        data.Sort(SortMedicine);
        bloodGrid.DataProvider = data;

    }

    void SetEquipedMedicine()
    {
        uint medicineId = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_MEDICINE);
        // An id of 0, or a medicine no longer held, clears both sprites so no stale icon stays
        // visible.
        if (medicineId == 0 || Hero.MyHero.GetItemStorage().GetItemCount(medicineId, false) == 0)
        {
            medicineQuality.spriteName = string.Empty;
            medicineIcon.spriteName = string.Empty;
            return;
        }
        DataManager.GetItemQualitySprite(medicineId, medicineQuality);
        DataManager.GetItemIconPath(medicineId, medicineIcon);
    }

    void SetEquipedBlood()
    {
        Item bloodItem = Hero.MyHero.GetItemStorage().GetItem(7);
        if (bloodItem == null)
        {
            bloodQuality.spriteName = string.Empty;
            bloodIcon.spriteName = string.Empty;
            bloodNum.text = string.Empty;
            return;
        }
        DataManager.GetItemQualitySprite(bloodItem.m_pProto.itemId, bloodQuality);
        DataManager.GetItemIconPath(bloodItem.m_pProto.itemId, bloodIcon);
        // Shows m_starLevel over the prototype's miscvalue; for example, 3 and 10 give "3/10".
        bloodNum.text = string.Format("{0}/{1}", bloodItem.m_starLevel, bloodItem.m_pProto.miscvalue);

    }


    void SetBloodAutoUsePercent()
    {
        // The attribute holds a whole percent and the slider works in 0 to 1, so 40 becomes 0.4.
        int percent = Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_BLOOD);
        bloodPercentLbl.text = string.Format("{0}%", percent);
        bloodPercentSlider.OnValueChangeWithoutCallFunc(percent / 100f);
        bloodDesc.text = string.Format(DataManager.GetStringLangById(98319085), percent);
    }

    public void OnChangeLabel()
    {
        //临界值不能变化，获取临界值，重置为临界值
        int percent = Mathf.Clamp(Mathf.FloorToInt(bloodPercentSlider.value * 100), 1, 99);
        bloodPercentSlider.OnValueChangeWithoutCallFunc(percent / 100f);
        bloodPercentLbl.text = string.Format("{0}%", percent);

    }

    protected override void OnClose()
    {
        base.OnClose();

    }

    protected override void OnReset()
    {
        base.OnReset();
        // Runs after the base reset.
        MainView.Instance.AutoUesHpMedicine();//血瓶使用规则变化重新设定
    }

    protected override void Update()
    {
        base.Update();
        SetDownTime();
    }

    void SetDownTime()
    {
        Item bloodItem = Hero.MyHero.GetItemStorage().GetItem(7);
        if (bloodItem == null)
        {
            downTime.text = string.Empty;
            CDspriteBg.gameObject.SetActive(false);
        }

        //cd时间等于开始时间+55-当前时间 >=0显示
        long baseTime = 55;
        long chaTime = 0;
        if (bloodItem != null)
        {
            chaTime = baseTime + bloodItem.m_strengthenLevel - Hero.MyHero.GameServerTime;
            if (chaTime < 0)
            {
                downTime.gameObject.SetActive(false);
                CDspriteBg.gameObject.SetActive(false);
            }
            else
            {
                downTime.gameObject.SetActive(true);
                CDspriteBg.gameObject.SetActive(true);
                downTime.text = chaTime.ToString();


            }
        }

    }


    public void OnClickSetBloodPercent()
    {
        // The value is floored, so 0.456 sends 45. No request goes out when it equals the stored
        // attribute. The current medicine id is sent with the new percent, the same id-and-percent
        // pairing OnClickUse and OnClickUnuse use.
        int value = Mathf.FloorToInt(bloodPercentSlider.value * 100);
        int oldValue = Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_BLOOD);
        if (value == oldValue)
        {
            return;
        }
        uint medicineId = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_MEDICINE);
        Hero.MyHero.GameServerSession.SendMedicineSetting(medicineId, (uint)value);
    }



}
