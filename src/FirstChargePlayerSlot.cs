/*
 * Fills a list slot's label with one player's name from FirstChargePlayerData when the slot
 * resets. A slot without data keeps its old text.
 */
using ZalleVik;
using UnityEngine;

public class FirstChargePlayerData : UIItemData
{
    public string playerName;

    public FirstChargePlayerData()
    {

    }
}

public class FirstChargePlayerSlot : UIItemSlot
{
    public UILabel playerName;

    private FirstChargePlayerData data;

    protected override void OnReset()
    {
        base.OnReset();

        data = GetItemData<FirstChargePlayerData>();

        if (data != null)
        {
            playerName.text = data.playerName;
        }
    }
}
