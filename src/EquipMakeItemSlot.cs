/*
 * Slot that hides its icon and count and shows a lock sprite when it holds neither an item nor
 * item data, and reverses this once filled.
 */
using UnityEngine;
using ZalleVik;

public class EquipMakeItemSlot : GameItemSlotTip
{
    public GameObject lockSpr;

    protected override void OnReset()
    {
        base.OnReset();

        if (Item == null && UIGItemData == null)
        {
            m_imgItem.gameObject.SetActive(false);
            m_lblNumber.gameObject.SetActive(false);
            lockSpr.SetActive(true);
        }
        else
        {
            m_imgItem.gameObject.SetActive(true);
            m_lblNumber.gameObject.SetActive(true);
            lockSpr.SetActive(false);
        }
    }

}
