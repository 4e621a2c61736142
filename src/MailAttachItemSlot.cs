/*
 * Attachment slot for composing mail that returns to an empty look on every refresh. The icon,
 * quality frame and count are hidden or cleared, the add icon shows when assigned, and the delete
 * button hides. Clicking shows the item tip for ItemId when it is non-zero. Delete only clears the
 * visuals and leaves ItemId and _item unchanged.
 */
using UnityEngine;
using ZalleVik;

public class MailAttachItemSlot : UIItemSlot
{
    public UISprite icon;
    public UISprite iconQuality;
    public UILabel lblNum;
    public Item _item;
    public uint ItemId;
    public UISprite iconAdd;
    public GameObject gbDel;

    protected override void OnReset()
    {
        Clear();
    }

    protected override void UnSelected()
    {
        base.UnSelected();
    }

    protected override void OnSelected()
    {
        base.OnSelected();
    }

    public void Clear()
    {
        icon.gameObject.SetActive(false);
        lblNum.text = string.Empty;
        iconQuality.gameObject.SetActive(false);
        if (iconAdd != null)
        {
            iconAdd.gameObject.SetActive(true);
        }
        gbDel.SetActive(false);
    }


    void OnClickShowTips()
    {
        // ItemId 0 means an empty slot, so the click does nothing.
        if (ItemId != 0)
        {
            GameTipItem item = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
            UIGameItemData data = Item.CreateGameItemData(ItemId, 1);
            item.SetItem(data.pItem, 7);
        }
    }

    void OnClickDel()
    {
        Clear();
    }
}
