/*
 * Shows one quality-wash attribute entry: its name, rolled value, allowed min-max range and rating
 * color, and lets the player lock it. Lock state is mirrored into
 * EquipQualityWashForm.mInstance.m_lockItem under nIndex, so OnReset restores the icon from that
 * shared dictionary whenever the slot is refilled. OnClickLock counts locked sibling slots against
 * a base limit plus a VIP bonus, then has the form refresh its cost grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZalleVik;

public class EquipQualityWashSlot : UIItemSlot
{
    public UILabel name;
    public UILabel value;
    public UILabel value1;
    public GameObject line;
    public UISprite iconlock;
    public EquipQualityAttData data;
    public GameObject tx;

    [HideInInspector]
    public bool m_lock;

    enum LOCK_COUNT
    {
        /// <summary>
        /// Base number of entries that may be locked at once; OnClickLock adds the VIP bonus on
        /// top.
        /// </summary>
        MAX_COUNT = 2
    }

    void Awake()
    {
        m_lock = false;
        iconlock.spriteName = "unlock";
    }

	protected override void OnReset()
	{
        base.OnReset();
		data = this.GetItemData<EquipQualityAttData>();
		if (data != null)
		{
            int i = 0;
            tx.SetActive(false);
            // 比較新屬性
            if (Int32.TryParse(gameObject.name, out i))
            {
                // The GameObject name is read as a number offset by 1000: a slot named 1002
                // compares against oldlist[2], and the upper bound keeps that index inside
                // oldlist.
                if (tx != null && i < 1000 + EquipQualityWashForm.mInstance.oldlist.Count)
                {
                    EquipQualityAttData oldData = EquipQualityWashForm.mInstance.oldlist[i - 1000] as EquipQualityAttData;
                    // The highlight effect plays only when an earlier entry exists and isXD
                    // reports false against the new data.
                    if (oldData != null && !oldData.isXD(data))
                    {
                        StartCoroutine(PlayEffect());
                    }
                }
            }

			name.text = UnitDef.FIGHT_ATTRIBUTES[data.attid] + ":";
			ItemActiveAttr itemactiveatt = ItemActiveAttr.GetItemActiveAttr(EquipQualityWashForm.mInstance.SelectEquipItem.GetEquip().qualityattgroupid, data.attid);
            // Without a range record for this equipment's quality group and attribute, the value
            // labels, colors and lock icon are left unchanged.
            if (itemactiveatt == null) return;
            value.text = data.attvalue.ToString();
            value1.text = string.Format("({0}-{1})", itemactiveatt.minvalue, itemactiveatt.maxvalue);
            name.color = DataManager.GetRateColor(data.valuePercent);
            value.color = name.color;
			if (data.isRemove)
			{
				line.SetActive(true);
				iconlock.transform.parent.gameObject.SetActive(false);
				m_lock = false;
				//清除登記
				EquipQualityWashForm.mInstance.m_lockItem.Remove(nIndex);
			}
			else
			{
				line.SetActive(false);
				iconlock.transform.parent.gameObject.SetActive(true);
                // The icon follows what the form has registered for this nIndex rather than the
                // slot's previous m_lock.
                if (EquipQualityWashForm.mInstance.m_lockItem.ContainsKey(nIndex))
                {
                    m_lock = true;
                    iconlock.spriteName = "lock";
                }
                else
                {
                    m_lock = false;
                    iconlock.spriteName = "unlock";
                }
            }
		}
	}

    private IEnumerator PlayEffect()
    {
        tx.SetActive(true);
        yield return new WaitForSeconds(3);
        tx.SetActive(false);
    }

    void OnClickLock()
	{
        #region 檢查已選中詞條數量

        EquipQualityWashSlot[] attArray = gameObject.transform.parent.GetComponentsInChildren<EquipQualityWashSlot>();
        int lockCount = 0;
        int vipAttrCount = 0;
        for (int i = 0; i < attArray.Length; i++)
        {
            if (attArray[i].m_lock)
            {
                lockCount++;
            }
        }

        if (Hero.MyHero.VipLevel > 0)
        {
            Dictionary<uint, VipService> VSDic = null;
            if (VipService.mVipServiceDic.TryGetValue(Hero.MyHero.VipLevel, out VSDic))
            {
                VipService vs = null;
                if (VSDic.TryGetValue((uint)VipItem.EquipQualityWashLockCount, out vs))
                {
                    vipAttrCount = (int)vs.data0;
                }
            }
        }

        #endregion

        // With no VIP bonus the limit is 2; a VIP value of 1 makes it 3. With 2 locked, a click
        // toggles this slot. With 3 locked, any click forces this slot unlocked, so a lock can be
        // released but no new one added.
        if (lockCount < ((int)LOCK_COUNT.MAX_COUNT + vipAttrCount))
        {
            m_lock = !m_lock;
            iconlock.spriteName = m_lock ? "lock" : "unlock";
        }
        else
        {
            m_lock = false;
            iconlock.spriteName = "unlock";
        }

        if (m_lock)
        {
            EquipQualityWashForm.mInstance.m_lockItem[nIndex] = m_lock;
        }
        else
        {
            EquipQualityWashForm.mInstance.m_lockItem.Remove(nIndex);
        }

        // Called after every click so the form can rebuild its cost grid from the updated lock
        // dictionary.
        EquipQualityWashForm.mInstance.RefreshNeedConsumeGrid();    
	}
}
