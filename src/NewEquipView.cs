/*
 * Prompts the player with one bag item that the storage picks through GetCheckNewEquip, offering
 * to equip or use it. RefreshNewUseData loads that item or closes the view when there is none. The
 * use button equips equipment and otherwise sends a use request for one item, and then closes the
 * view.
 */
using ZalleVik;

public class NewEquipView : Form
{
    public UISprite iconItem;
    public UISprite iconQuality;
    public UILabel lblItemName;

    private Item m_item;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEWEQUIPVIEW;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    // Shows the bag item that the storage offers first: a better equipment or a new scroll.
    public void RefreshNewUseData()
    {
        m_item = Hero.MyHero.GetItemStorage().GetCheckNewEquip();
        if (m_item == null)
        {
            // With no item to offer, the view closes instead of showing the previous item.
            SafeClose(baseLayerStack, this);
            return;
        }
        uint itemId = m_item.GetItemId();
        DataManager.GetItemIconPath(itemId, iconItem);
        DataManager.GetItemQualitySprite(itemId, iconQuality);
        lblItemName.text = DataManager.GetItemName(itemId);
    }

    void OnClickUse()
    {
        if (m_item == null)
        {
            return;
        }
        if (m_item.CanEquip())
        {
            Hero.MyHero.GetItemStorage().EquipItem(m_item);
        }
        else
        {
            // Sends the item's slot and guid with a count of 1.
            Hero.MyHero.GameServerSession.m_ItemHandler.SendUseItem(m_item.GetSlot(), m_item.GetGuid(), null, 1);
        }
        SafeClose(baseLayerStack, this);
    }

    void OnClickClose()
    {
        SafeClose(baseLayerStack, this);
    }
}
