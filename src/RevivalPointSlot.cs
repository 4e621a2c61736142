/*
 * RevivalPoint is the grid data for one point: its number, the active count, the item id and the
 * item cap. The slot shows the matching sprite and "hasActive/itemCount". It offers an add button
 * when storage holds the item and the cap is not reached. It can also open a tip for the item or
 * send an activation request.
 */
using ZalleVik;
using UnityEngine;

public class RevivalPoint : UIItemData
{
    public uint pointNum;
    public uint hasActive;
    public uint itemId;
    public uint itemCount;
}

public class RevivalPointSlot : UIItemSlot
{
    public UISprite pointSpr;
    public UILabel pointNum;
    public GameObject pointAddBtn;

    private RevivalPoint rp;

    protected override void OnReset()
    {
        base.OnReset();
        rp = GetItemData<RevivalPoint>();
        if (rp != null)
        {
            // The sprite name is built from pointNum; for example, 3 gives "gen_revival_3".
            pointSpr.spriteName = "gen_revival_" + rp.pointNum;
            pointNum.text = rp.hasActive + "/" + rp.itemCount;
            uint haveCount = Hero.MyHero.GetItemStorage().GetItemCount(rp.itemId, false);
            // Example: hasActive 2, itemCount 3 and one item in storage show the button; hasActive
            // 3 hides it.
            pointAddBtn.SetActive(haveCount > 0 && rp.hasActive < rp.itemCount);
        }
    }

    private void OnClickPushTips()
    {
        if (rp == null)
        {
            return;
        }

        UIGameItemData item = Item.CreateGameItemData(rp.itemId, 1);
        if (item == null)
        {
            return;
        }

        var formUI = MainUILayer.Instance.PushForm("GameTips");
        var propertyScript = formUI as GameTipItem;
        propertyScript.SetItem(item.pItem, 7, true);
    }

    private void OnClickActive()
    {
        if (rp == null)
        {
            return;
        }

        OnClickItem();

        if (rp.hasActive >= rp.itemCount)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100049), true);
            return;
        }

        // currRevivalNum is capped at 2 and sent one-based, while pointNum is sent zero-based.
        // Example: currRevivalNum 5 becomes index 2 and sends 3, and pointNum 4 sends 3.
        uint index = Hero.MyHero.currRevivalNum;
        if (index >= 3)
        {
            index = 2;
        }

        Hero.MyHero.GameServerSession.m_CharacterHandler.SendActivePoint(index + 1, rp.pointNum - 1, 1);

    }
}
