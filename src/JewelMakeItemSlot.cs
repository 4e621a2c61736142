/*
 * A slot whose icon is driven only through the JewelItem property. Its OnReset override is empty,
 * so a data reset does not redraw it.
 */
using UnityEngine;
using ZalleVik;

public class JewelMakeItemSlot : UIItemSlot
{
    public UISprite icon;

    Item m_SelectItem = null;

    public Item JewelItem
    {
        get
        {
            return m_SelectItem;
        }

        // Setting null blanks the icon sprite; any other item loads its icon by icon id.
        set
        {
            m_SelectItem = value;
            if (value == null)
            {
                icon.spriteName = string.Empty;
            }
            else
            {
                DataManager.GetIconPath(m_SelectItem.GetIconId(), icon);
            }
        }
    }


    void Awake()
    {
       
    }

    void OnDestroy()
    {
       
    }

    protected override void UnSelected()
    {
        base.UnSelected();
    }

    protected override void OnSelected()
    {
        base.OnSelected();
    }

    protected override void OnReset()
    { }
}
