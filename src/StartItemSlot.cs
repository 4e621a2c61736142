/*
 * Shows one difficulty icon per slot for MapId, visible for the first mapdiff slots and green when
 * the hero can enter the instance.
 */
using ZalleVik;
using UnityEngine;

public class StartItemSlot : UIItemSlot
{
    public UISprite icon;
    public int MapId;
    protected override void OnReset()
    {
        if (nIndex == -1)
        {
            return;
        }
        // Index k is visible when k + 1 is at most mapdiff; with mapdiff 3, indices 0 to 2 show
        // and index 3 is transparent.
        if (nIndex + 1 <= (long)MapInstanceAttr.mTemplateList[(uint)MapId].mapdiff)
        {
            this.icon.alpha = 1f;
            if (Hero.MyHero.CanEnterInstance((uint)MapId))
            {
                this.icon.color = Color.green;
            }
            else
            {
                this.icon.color = Color.white;
            }
        }
        else
        {
            this.icon.alpha = 0f;
        }
    }
}
