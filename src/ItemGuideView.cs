/*
 * Window listing the ways to obtain one item. Show sets the shared target item, fills in the
 * item's icon, quality, name and owned count, and builds the grid from the ItemGuide rows named in
 * the prototype's getDesc.
 */
using System.Collections.Generic;
using ZalleVik;

public class ItemGuideView : Form
{
    public UISprite iconItem;
    public UISprite iconQuality;
    public UILabel lblItemName;
    public UILabel lblHaveNum;
    public UIItemGrid guideGrid;

    private List<UIItemData> m_guides = new List<UIItemData>();

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ITEM_GUIDE;
    }

    public override bool ReOpen()
    {
        return true;
    }

    // The guides of an item are the ItemGuide ids listed in its getDesc, separated by '|'.
    public void Show(uint itemId)
    {
        ItemGuide.targetItemId = itemId;
        DataManager.GetItemIconPath(itemId, iconItem);
        DataManager.GetItemQualitySprite(itemId, iconQuality);
        lblItemName.text = DataManager.GetItemName(itemId);
        lblHaveNum.text = Hero.MyHero.GetItemStorage().GetItemCount(itemId, false).ToString();

        // The same list is cleared and refilled on every Show, so an item without guides shows an
        // empty grid.
        m_guides.Clear();
        ItemPrototype proto = DataManager.GetItemPrototype(itemId);
        if (proto != null && !string.IsNullOrEmpty(proto.getDesc))
        {
            string[] ids = proto.getDesc.Split('|');
            for (int i = 0; i < ids.Length; i++)
            {
                uint guideId;
                ItemGuide guide;
                // Ids that fail to parse or have no ItemGuide row are skipped, so "5|x|9" yields
                // guides 5 and 9 when both exist.
                if (uint.TryParse(ids[i], out guideId) && ItemGuide.mTemplateList.TryGetValue(guideId, out guide))
                {
                    m_guides.Add(guide);
                }
            }
        }
        guideGrid.DataProvider = m_guides;
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
