/*
 * Tabbed hub form that switches between the inventory, compose and medicine tables with
 * SetNextTable. The compose and medicine tables are first checked with UnityHelper.CheckCanEnter.
 * Awake stores the latest instance for static access. While open, the form listens to hero
 * attribute changes and calls Dirty(true) for four of them, and OnReset refreshes the currency
 * numbers.
 */
using UnityEngine;
using ZalleVik;

public class SystemInventoryForm : TableForm
{
    private static SystemInventoryForm mInstance = null;

    ItemBlueprint bluePrint;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM_INVENTORY;
    }

    public static SystemInventoryForm Instance
    {
        get
        {
            return mInstance;
        }
    }

    protected override void Awake()
    {
        mInstance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Removing the handler on close pairs it with the subscription made in OnOpen.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
	}

   
    void mySelfOnAtrDataChanged(uint attrId)
    {
        // Changes are ignored while the form's object is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (attrId == (uint)enAttrType.eATT_VIT || attrId == (uint)enAttrType.eATT_SPR || attrId == (uint)enAttrType.eATT_AP_PROB || attrId == (uint)enAttrType.eATT_AP_HURT)
        {
            Dirty(true);
        }
    }


    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    public void OnClickInventory()
    {
        SetNextTable("NewInventoryView", true);
    }

    public void OnClickCompose()
    {
        // A false result leaves the current table in place.
        if (!UnityHelper.CheckCanEnter(117, true))
        {
            return;
        }

        SetNextTable("ItemExchangeForm", true);
    }

    public void OnClickMedicine()
    {
        if (!UnityHelper.CheckCanEnter(141, true))
        {
            return;
        }

        SetNextTable("MedicineBloodForm", true);
    }


    void OnClickClose()
    {
        SafeClose();
    }


}
