/*
 * Dungeon map screen that holds a set of slots. It refreshes every slot on reset, and marks itself
 * dirty when the hero's script-map attribute changes while the screen is visible.
 */
using UnityEngine;

public class InstanceMapView : ZalleVik.Form {
    public InstanceMapSlot[] m_mapSlot = new InstanceMapSlot[10];
	private MPEventManager.OnEventHandler m_eventHandler = null;
    private BitMaskObject.OnAttrDataChanged m_OnAttrChanged = null;

    protected override void Awake()
    {
        base.Awake();
        // The handler is kept in a field so OnDestroy can remove the same delegate from the hero.
        m_OnAttrChanged = new BitMaskObject.OnAttrDataChanged(myOnAtrDataChanged);
        Hero.MyHero.onAttrDataChanged += m_OnAttrChanged;
    }

    private void OnDestroy()
    {
        Hero.MyHero.onAttrDataChanged -= m_OnAttrChanged;
    }

	void OnMPEventHandler(MPEventArgs args)
	{

	}

    public override ZalleVik.FormType GetFormType()
	{
        return ZalleVik.FormType.FORM_TYPE_INSTANCEMAP; 
	}

	 void OnClickClose()
	 {
		 ZalleVik.Form.SafeClose(this);
	 }

    protected override void OnReset()
    {
        base.OnReset();
        foreach (InstanceMapSlot each in m_mapSlot)
        {
            each.OnReset();
        }
    }

    void OnClickWorldMap()
    {
        ZalleVik.Form.SafeClose(this);
        // This form is closed first, then the world map is pushed and switched to its area map.
        WorldMapView worldMapView = ZalleVik.MainUILayer.Instance.PushForm("WorldMap") as WorldMapView;
        worldMapView.OnClickAreaMap();
    }

    void myOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (attrId == (uint)enAttrType.eATTR_TYPE_SCRIPT_MAP)
        {
            Dirty();
        }
    }
}
