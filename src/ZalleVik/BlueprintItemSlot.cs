/*
 * Shows one blueprint item: its icon, quality frame and owned count from the hero's storage. When
 * a blueprint template matches the item id, it also shows the blueprint's name and the level of
 * what it makes, both coloured by quality. A slot with no item data hides itself.
 */
using UnityEngine;

namespace ZalleVik
{
    public class BlueprintItemSlot : UIItemSlot
    {
        public UILabel itemNum;
        public UISprite itemicon;
        public UISprite itemquality;
        public UILabel lblName;
        public UILabel lblLv;

        public ItemBlueprint blueprint;
        public Item pItem;

        protected override void OnReset()
        {
            base.OnReset();
            pItem = GetItemData<Item>();
            // Cleared first so the label stays empty when no template or prototype is found.
            lblLv.text = string.Empty;
            if (pItem != null)
            {
                DataManager.GetIconPath(pItem.GetIconId(), itemicon, true);
                DataManager.GetItemQualitySprite(pItem.GetQuality(), itemquality);
                itemNum.text = Hero.MyHero.GetItemStorage().GetItemCount(pItem.m_pProto.itemId, false).ToString();
                if (ItemBlueprint.mTemplateList.TryGetValue(pItem.GetItemId(), out blueprint))
                {
                    lblName.text = blueprint.name;
                    lblName.color = DataManager.GetItemQualityTextColor(pItem.GetQuality());
                    // Only the first entry of makeitemid decides the level shown.
                    uint makeItemId = blueprint.makeitemid[0];
                    ItemPrototype proto = ItemPrototype.GetEntry(makeItemId);
                    if (proto != null)
                    {
                        lblLv.text = string.Format(DataManager.GetStringLangById(510000594), proto.level);
                        lblLv.color = DataManager.GetItemQualityTextColor(pItem.GetQuality());
                    }
                }
            }
            else
            {
                NGUITools.SetActive(gameObject, false);
            }
        }
    }
}
