/*
 * Renders one goods slot in the gang shop grid and offers a one-click purchase of a single unit.
 * OnReset reads the slot's ShopItem to fill the icon, the quality frame, the quality-coloured name
 * and the price. The tip button opens an item tooltip, and the buy button checks the limit and
 * contribution before asking for confirmation.
 */
using UnityEngine;

using ZalleVik;

public class GangBuildShopSlot : UIItemSlot
{
    public UISprite icon;

    public UISprite iconQulity;

    public UILabel name;

    public UILabel level;

    public UILabel gangLimit;

    public UILabel mineLimit;

    public UILabel price;

    private ShopItem data;
	
    protected override void OnReset()
    {
        base.OnReset();
        // Cached so the click handlers act on the item last bound to this slot.
        data = GetItemData<ShopItem>();
        if (data != null)
        {
            DataManager.GetItemIconPath(data.itemid, icon);

            DataManager.GetItemQualitySprite(data.itemid, iconQulity);

            ItemPrototype item;
            ItemPrototype.mTemplateList.TryGetValue(data.itemid, out item);
            // Without a matching item prototype the method returns before the name and price
            // labels are set.
            if (item == null)
            {
                return;
            }

            name.text = DataManager.GetStringLangById(item.nameId);
            name.color = DataManager.GetItemQualityTextColor(item.quality);
            price.text = data.sellprice.ToString();
        }
    }

    void OnClickItemTip()
    {
        UIGameItemData _itemData;

        // The tooltip is built from a fresh one-count item for the shop entry's item id.
        _itemData = Item.CreateGameItemData(data.itemid, 1);

        if (_itemData != null)
        {
            GameTipItem arg = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
            arg.SetItem(_itemData.pItem, 2, true);
        }
    }

    void OnClickBuy()
    {
        if (data == null)
        {
            return;
        }

        uint buyedNum;
        // The limit is enforced only when a bought count exists. For example, a limit of 3 with 3
        // bought is refused.
        if (Hero.MyHero.GameServerSession.m_ItemHandler.m_ShopGangLimitDic.TryGetValue(data.id, out buyedNum))
        {
            if (data.playerLimitNum <= buyedNum)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100616), true);
                return;
            }
        }

        // A single unit must be affordable from gang contribution.
        if (Hero.MyHero.m_gang.GetGangContribute() < data.sellprice)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001348), true);
            return;
        }

        uint _curItemShopId = data.id;
        string textColor = string.Format("[{0}]{1}[-]", DataManager.GetItemHexQualityColor(DataManager.GetItemQuality(data.itemid)), DataManager.GetItemName(data.itemid));
        string msg = string.Format(DataManager.GetStringLangById(97100613), data.sellprice, textColor);
        MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), delegate(MessageBox box)
        {
            if (ShopItem.mTemplateList.ContainsKey(_curItemShopId))
            {
                // Always buys exactly one unit. The quantity selector lives in the form, not the
                // slot.
                Hero.MyHero.GameServerSession.m_ItemHandler.SendBuyItem(_curItemShopId, 1);
            }
            return;
        }, DataManager.GetCommandName(CommandName.eCancel), null);
    }
}
