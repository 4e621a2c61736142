/*
 * Runs an equipment panel whose grid lists the hero's storage items that have equip data and match
 * the chosen sub-class. On open, and whenever the list is rebuilt, PrepareEquipItemData filters
 * the items into m_listEquipeItem and sorts them with SortCompare. The list is then bound to
 * EquipGrid, and the first slot may be selected. Selecting a slot stores the item in _selectItem
 * so OnReset can show its name and soul tag. Sub-class buttons swap the type icon, change
 * m_chooseClass and rebuild the list. Menu buttons open the strengthen, wash, soul or gem sub-form
 * unless that form is already topmost.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;

public class EquipItemSystem : TableForm
{
    /// <summary>
    /// Set by ChangeSelect and read by OnReset. OnOpen picks the first slot only while this is
    /// null.
    /// </summary>
    Item _selectItem;

    public UILabel itemSelectName;
    public Transform itemTypeSelect;
    public Transform currenItemType;

    public UIItemGrid EquipGrid;

    public UIToggle toggleFirst;

    /// <summary>
    /// When set, OnClickClose closes the form only if this returns true. When null, the form always
    /// closes.
    /// </summary>
    public delegate bool CloseMethod();
    public CloseMethod m_closeMethod;

    /// <summary>
    /// The same list instance is cleared and refilled on each rebuild and then handed to EquipGrid
    /// as its DataProvider.
    /// </summary>
    List<UIItemData> m_listEquipeItem = new List<UIItemData>();
    /// <summary>
    /// Width of one grid cell, used by OnClickNext and OnClickPre to turn the panel clip offset
    /// into a page number.
    /// </summary>
    private float cellWidth = 440;
    /// <summary>
    /// Sub-class filter applied in PrepareEquipItemData. It starts on weapons.
    /// </summary>
    private ItemPrototype._SUB_CLASS m_chooseClass = ItemPrototype._SUB_CLASS.SC_WEAPON ;

    UIScrollView m_scrollView;
    int currentPage = 0;

    public static EquipItemSystem Instance
    {
        get;
        set;
    }

    protected override void Awake()
    {
        base.Awake();

        // Holds the most recently awoken instance.
        Instance = this;

        EquipGrid.AutoSelect = true;
        // The scroll view is looked up on the grid's parents. The paging buttons read its UIPanel
        // clip offset.
        m_scrollView = EquipGrid.gameObject.GetComponentInParent<UIScrollView>();
    }

    // 检验
    private bool CheckFilter(Item pItem)
    {
        // Only items with equip data pass. This is what lets SortCompare call GetEquip().part
        // without a null check.
        if (pItem == null)
        {
            return false;
        }

        if (pItem.GetEquip() == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Comparison used by PrepareEquipItemData. Items the hero is wearing come first. Among the
    /// rest, a lower equip part comes first. Within the same part, items whose hero type limit
    /// shares a bit with the hero's class come before items that share none. When neither of the
    /// two shares a bit, the larger limit comes first.
    /// </summary>
    public static int SortCompare(UIItemData item1, UIItemData item2)
    {
        int n = 1;
        Item pItem1 = (Item)item1 ;
        Item pItem2 = (Item)item2 ;
        //穿在body上装备排sort在第一位
        bool wear1 = Hero.MyHero.GetItemStorage().IsWear(pItem1);
        bool wear2 = Hero.MyHero.GetItemStorage().IsWear(pItem2);
        if (wear1 != wear2)
            return wear1 ? -n : n;
        if (pItem1.GetEquip().part < pItem2.GetEquip().part)
        {
            return -1;
        }
        else if (pItem1.GetEquip().part == pItem2.GetEquip().part)
        {
            // When both limits share a bit with the class value, the items count as equal and the
            // limits are not compared further. Example: class 2, limits 3 and 4 gives 3&2=2 and
            // 4&2=0, so the result is -1.
            if ((pItem1.GetHeroTypeLimit() & Hero.MyHero.GetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS)) != 0 && (pItem2.GetHeroTypeLimit() & Hero.MyHero.GetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS)) != 0)
                return 0;
            if ((pItem1.GetHeroTypeLimit() & Hero.MyHero.GetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS)) != 0 && (pItem2.GetHeroTypeLimit() & Hero.MyHero.GetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS)) == 0)
                return -1;

            if ((pItem1.GetHeroTypeLimit() & Hero.MyHero.GetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS)) == 0 && (pItem2.GetHeroTypeLimit() & Hero.MyHero.GetI32Value((uint)HeroField.eAttrField_PLAYER_CLASS)) != 0)
                return 1;
            if (pItem1.GetHeroTypeLimit() > pItem2.GetHeroTypeLimit())
                return -1;
            if (pItem1.GetHeroTypeLimit() < pItem2.GetHeroTypeLimit())
                return 1;
            return 0;
        }
        else
        {
            // A higher part sorts after a lower part.
            return 1;
        }
        
    }

    public void PrepareEquipItemData()
    {
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
        {
            return;
        }

        m_listEquipeItem.Clear();

        // The bound is read again on every pass. Slot indexes run from 0 up to 20 plus the bag
        // capacity, so a capacity of 40 scans slots 0 through 59.
        for (uint i = 0; i < 20u + Hero.MyHero.GetItemStorage().GetBagCapacity(); ++i)
        {
            Item pItem = Hero.MyHero.GetItemStorage().GetItem(i);
                // Sub-class is compared as a uint against m_chooseClass.
                if (CheckFilter(pItem) && pItem.GetSubType() == (uint)m_chooseClass)
                {
                    m_listEquipeItem.Add(pItem);
                }           
        }
        m_listEquipeItem.Sort(SortCompare);
     }

    protected override void OnOpen()
    {
        base.OnOpen();

        // OnClose removes this handler. Without that, each reopen would attach ChangeSelect one
        // more time.
        EquipGrid._OnSelect += ChangeSelect;

        PrepareEquipItemData();

        // The list must be bound before the slot search below, because the slots are found among
        // the grid's children.
        EquipGrid.DataProvider = m_listEquipeItem;

        // An existing selection is kept. If the list yields no slots, nothing is selected.
        if (_selectItem == null)
        {
            EquipStrengthItemSlot[] equipItemSlots = EquipGrid.GetComponentsInChildren<EquipStrengthItemSlot>() as EquipStrengthItemSlot[];
            if (equipItemSlots.Length > 0)
            {
                EquipGrid.SelectItem = equipItemSlots[0];
                EquipGrid.SelectItemSlot(EquipGrid.SelectItem,true);
            }
        }
         
        // The strengthen sub-form opens by default, and toggleFirst is set to match it.
        SetNextTable("EquipStrengthForm", true);
        toggleFirst.value = true;
    }

    protected override void OnClose()
    {
        EquipGrid._OnSelect -= ChangeSelect;
        base.OnClose();
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM_EQUIPE;
    }

    void OnClickEquipStrengthMenu()
    {
        // Does nothing when the strengthen form is already the topmost shown form, so it is not
        // opened a second time.
        if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_EQUIP_ITEM_STREGNTH)) 
            return ;
            SetNextTable("EquipStrengthForm", true);
    }

    void OnClickEquipWashMenu()
    {
        if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_EQUIP_ITEM_WASH))
            return;
        SetNextTable("EquipWashForm", true);
    }

    void OnClickEquipSoulMenu()
    {
        if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_EQUIP_ITEM_SOUL))
            return;

        SetNextTable("EquipSoulForm", true);
    }

    void OnClickEquipGemMenu()
    {
        if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_EQUIP_ITEM_GEM))
            return;

        SetNextTable("EquipGemForm", true);
    }

    void OnClickClose()
    {
        if (m_closeMethod != null)
        {
            if (m_closeMethod())
            {
                Form.SafeClose(FormType.FORM_TYPE_SYSTEM_EQUIPE);
            }
        }
        else
        {
            Form.SafeClose(FormType.FORM_TYPE_SYSTEM_EQUIPE);
        }
    }

    protected override void OnReset()
    {
        if (_selectItem == null)
        {
            itemSelectName.text = string.Empty;
        }
        else if (_selectItem != null)
        {
            string itemName = DataManager.GetItemName(_selectItem.m_pProto.itemId);
            // Only the low seven bits of m_soulType select the soul name, so 0x85 looks up 0x05.
            string itemSoulName = DataManager.GetSoulTypeName((byte) (_selectItem.m_soulType & 0x7F));
            // With no soul name the label shows just the item name. Otherwise it shows
            // "Name[Soul]" in the item's quality colour.
            if (string.IsNullOrEmpty(itemSoulName))
                itemSelectName.text = itemName;
            else
                itemSelectName.text = string.Format("{0}[{1}]", itemName, itemSoulName);
            itemSelectName.color = _selectItem.GetItemQualityTextColor();
        }
        else
        {
            itemSelectName.text = string.Empty;
        }
    }

    void ChangeSelect(UIItemSlot selected)
    {
        if (null == selected)
        {
            _selectItem = null;
        }
        else
        {
            _selectItem = selected.GetItemData<Item>();
        }

        // The selection is stored before Dirty is called, so any refresh that follows sees the new
        // item.
        Dirty(false);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the panel is inactive.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // Item add, remove and update only mark the form dirty. Only a successful strengthen
        // rebuilds and rebinds the list.
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
            Dirty(true);

        if (args.Type == MPETypes.EQUIP_STRENGTH_SUCCESS)
        {
            PrepareEquipItemData();
            EquipGrid.DataProvider = m_listEquipeItem;
        }

    }

    void OnClickNext()
    {

        // The page is the rounded clip offset divided by the cell width, plus one. An offset of
        // 880 gives page 3, and the panel springs to -(440*3)-147 = -1467 if the list has more
        // than 3 items.
        currentPage = Mathf.RoundToInt(m_scrollView.GetComponent<UIPanel>().clipOffset.x / cellWidth) + 1;
        if (currentPage < m_listEquipeItem.Count)
        {
            SpringPanel.Begin(m_scrollView.gameObject,
                                  new Vector3(-(cellWidth * currentPage) - 147.0f, 35.0f, 0.0f), 10);
        }

    }

    void OnClickPre()
    {
        // The page is found the same way as in OnClickNext. The target is two cells back, so an
        // offset of 880 gives page 3 and moves to -440-147 = -587. Page 1 does not move.
        currentPage = Mathf.RoundToInt(m_scrollView.GetComponent<UIPanel>().clipOffset.x / cellWidth) + 1;
        if (currentPage > 1)
        {
            SpringPanel.Begin(m_scrollView.gameObject,
                                  new Vector3(-(cellWidth * (currentPage - 2)) - 147.0f, 35.0f, 0.0f), 10);
        }
    }

    void OnClickCloseItemType()
    {
        // Fades the type selector to alpha 0 over 0.3 seconds.
        TweenAlpha.Begin(itemTypeSelect.gameObject, 0.3f, 0.0f);
    }

    void RefreshItemType(Transform nextItemType)
    {
        // The chosen icon leaves the selector and takes the current icon's place. The old current
        // icon goes back into the selector.
        nextItemType.parent = itemTypeSelect.parent;
        nextItemType.position = currenItemType.position;
        currenItemType.parent = itemTypeSelect;
        // Turning SetActive off and on runs each object's OnDisable and OnEnable after the parent
        // change.
        currenItemType.gameObject.SetActive(false);
        currenItemType.gameObject.SetActive(true);

        nextItemType.gameObject.SetActive(false);
        nextItemType.gameObject.SetActive(true);

        currenItemType = nextItemType;
        OnClickCloseItemType();
        // The selector grid is laid out again because it has gained one child and lost another.
        itemTypeSelect.GetComponent<UIItemGrid>().Reposition();
    }

    void OnClickWeapon()
    {
        // Clicking the type that is already chosen fades the selector in over 0.5 seconds instead
        // of switching.
        if (m_chooseClass == ItemPrototype._SUB_CLASS.SC_WEAPON)
        {
            TweenAlpha.Begin(itemTypeSelect.gameObject, 0.5f, 1.0f);
            return;
        }

        // If no child named "1000" exists, nothing changes.
        Transform nextItemType = itemTypeSelect.transform.Find("1000");
        if (nextItemType != null)
        {
            RefreshItemType(nextItemType);
            // m_chooseClass must be set before BindDataSelectFirst, because PrepareEquipItemData
            // filters by it.
            m_chooseClass = ItemPrototype._SUB_CLASS.SC_WEAPON;
            BindDataSelectFirst();
            Dirty(true);
            EquipGrid.InitPos(false);
        }
    }

    /// <summary>
    /// Follows the same steps as OnClickWeapon, using child "1001" and the necklace sub-class.
    /// </summary>
    void OnClickNecklace()
    {
        if (m_chooseClass == ItemPrototype._SUB_CLASS.SC_NECKLACE)
        {
            TweenAlpha.Begin(itemTypeSelect.gameObject, 0.5f, 1.0f);
            return;
        }
        Transform nextItemType = itemTypeSelect.transform.Find("1001");
        if (nextItemType != null)
        {
            RefreshItemType(nextItemType);
            m_chooseClass = ItemPrototype._SUB_CLASS.SC_NECKLACE;
            BindDataSelectFirst();
            Dirty(true);
            EquipGrid.InitPos(false);
        }
    }

    /// <summary>
    /// Follows the same steps as OnClickWeapon, using child "1002" and the hat sub-class.
    /// </summary>
    void OnClickHat()
    {
        if (m_chooseClass == ItemPrototype._SUB_CLASS.SC_HAT)
        {
            TweenAlpha.Begin(itemTypeSelect.gameObject, 0.5f, 1.0f);
            return;
        }
        Transform nextItemType = itemTypeSelect.transform.Find("1002");
        if (nextItemType != null)
        {
            RefreshItemType(nextItemType);
            m_chooseClass = ItemPrototype._SUB_CLASS.SC_HAT;
            BindDataSelectFirst();
            Dirty(true);
            EquipGrid.InitPos(false);
        }
    }

    /// <summary>
    /// Follows the same steps as OnClickWeapon, using child "1004" and the ring sub-class.
    /// </summary>
    void OnClickRing()
    {
        if (m_chooseClass == ItemPrototype._SUB_CLASS.SC_RING)
        {
            TweenAlpha.Begin(itemTypeSelect.gameObject, 0.5f, 1.0f);
            return;
        }
        Transform nextItemType = itemTypeSelect.transform.Find("1004");
        if (nextItemType != null)
        {
            RefreshItemType(nextItemType);
            m_chooseClass = ItemPrototype._SUB_CLASS.SC_RING;
            BindDataSelectFirst();
            Dirty(true);
            EquipGrid.InitPos(false);
        }
    }

    /// <summary>
    /// Rebuilds and rebinds the list like OnOpen, but selects the first slot even when an item is
    /// already selected.
    /// </summary>
    void BindDataSelectFirst()
    {
        PrepareEquipItemData();
        EquipGrid.DataProvider = m_listEquipeItem;

        EquipStrengthItemSlot[] equipItemSlots = EquipGrid.GetComponentsInChildren<EquipStrengthItemSlot>() as EquipStrengthItemSlot[];
        if (equipItemSlots.Length > 0)
        {
            EquipGrid.SelectItem = equipItemSlots[0];
            EquipGrid.SelectItemSlot(EquipGrid.SelectItem, true);
        }
    }

    /// <summary>
    /// Follows the same steps as OnClickWeapon, using child "1005" and the shoe sub-class.
    /// </summary>
    void OnClickShoes()
    {
        if (m_chooseClass == ItemPrototype._SUB_CLASS.SC_SHOE)
        {
            TweenAlpha.Begin(itemTypeSelect.gameObject, 0.5f, 1.0f);
            return;
        }
        Transform nextItemType = itemTypeSelect.transform.Find("1005");
        if (nextItemType != null)
        {
            RefreshItemType(nextItemType);
            m_chooseClass = ItemPrototype._SUB_CLASS.SC_SHOE;
            BindDataSelectFirst();
            Dirty(true);
            EquipGrid.InitPos(false);
        }
    }

    /// <summary>
    /// Follows the same steps as OnClickWeapon, using child "1003" and the clothes sub-class.
    /// </summary>
    void OnClickClothes()
    {
        if (m_chooseClass == ItemPrototype._SUB_CLASS.SC_CLOTHES)
        {
            TweenAlpha.Begin(itemTypeSelect.gameObject, 0.5f, 1.0f);
            return;
        }
        Transform nextItemType = itemTypeSelect.transform.Find("1003");
        if (nextItemType != null)
        {
            RefreshItemType(nextItemType);
            m_chooseClass = ItemPrototype._SUB_CLASS.SC_CLOTHES;
            BindDataSelectFirst();
            Dirty(true);
            EquipGrid.InitPos(false);
        }
    }
}
