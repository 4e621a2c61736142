/*
 * Shows one equipment entry in a list grid. OnReset reads the Item bound to the slot and fills the
 * icon, quality frame, name, star and strengthen levels and usage level, blanking the labels when
 * the slot is empty. Items of type 13 and subtype 4 get only a formatted name in a fixed colour.
 * The public RefreshMakeNum and RefreshPaperIcon count, from the hero's storage, how many crafts
 * the item's blueprint allows and how many matching blueprint items are held. While enabled, the
 * slot listens to the global event manager and updates its strengthen label after a strengthen or
 * inherit success.
 */
using UnityEngine;
using ZalleVik;

public class EquipStrengthItemSlot : UIItemSlot
{
    public UISprite m_imgItem;
    public UISprite m_imgItemQuality;
    public UILabel m_lblName;
    public UILabel m_lblStarLevel;
    public UILabel m_lblStrengthLevel;
    public UIToggle m_toggCheck;
    public UILabel m_lblFight;
    public UILabel m_lblLevel;//使用等级
    public GameObject noneEquipedObj;
    public UILabel canMakeNum;
    public GameObject paperIcon;

    /// <summary>
    /// Result of RefreshMakeNum; it stays 0 when the label is absent or no blueprint exists.
    /// </summary>
    [HideInInspector]
    public uint m_canMakeNum;
    /// <summary>
    /// Total stack count found by RefreshPaperIcon.
    /// </summary>
    [HideInInspector]
    public uint m_hasPaperNum;

    private Item m_item;

    public Item _Item
    {
        get { return m_item; }
    }

    protected override void OnReset()
    {
        // Index -1 skips the whole reset, including the base reset, so the slot keeps its previous
        // contents.
        if (nIndex == -1)
        {
            return;
        }
        base.OnReset();

        m_item = GetItemData<Item>();

        if (m_item == null)
        {
            if (noneEquipedObj != null)
            {
                noneEquipedObj.SetActive(true);
            }
            if (m_imgItem != null)
            {
                m_imgItem.spriteName = string.Empty;
            }
            if (m_imgItemQuality != null)
            {
                m_imgItemQuality.spriteName = string.Empty;
            }
            if (m_lblName != null)
            {
                m_lblName.text = string.Empty;
            }
            if (m_lblLevel != null)
            {
                m_lblLevel.text = string.Empty;
            }
            if (m_lblStarLevel != null)
            {
                m_lblStarLevel.text = string.Empty;
            }
            if (m_lblStrengthLevel != null)
            {
                m_lblStrengthLevel.text = string.Empty;
            }
            if (m_lblFight != null)
            {
                m_lblFight.text = string.Empty;
            }
        }
        else
        {
            if (noneEquipedObj != null)
            {
                noneEquipedObj.SetActive(false);
            }
			// This branch sets only the name text and colour; the icon, quality and level widgets
			// are left as they were.
			if (m_item.GetItemType() == 13 && m_item.GetSubType() == 4)
			{
				m_lblName.text = string.Format(DataManager.GetStringLangById(510000770), DataManager.GetStringLangById(m_item.m_pProto.nameId), m_item.m_pProto.level);
				m_lblName.color = new Color(67f / 255, 162f / 255, 216f / 255);
			}
			else
			{
				if (m_imgItem != null)
				{
					DataManager.GetIconPath(m_item.m_pProto.iconId, m_imgItem, true);
				}
				if (m_imgItemQuality != null)
				{
					DataManager.GetItemQualitySprite(m_item.GetItemId(), m_imgItemQuality);
				}
				if (m_lblName != null)
				{
					m_lblName.color = DataManager.GetItemQualityTextColor(m_item.m_pProto.quality);
					StringLang dataLang = null;
					// If the name id has no string entry, the label keeps its previous text.
					if (StringLang.mTemplateList.TryGetValue(m_item.m_pProto.nameId, out dataLang))
						m_lblName.text = dataLang.text[0];

				}
				if (m_lblStarLevel != null)
				{
					if (m_item.StarLevel != 0)
					{
						NGUITools.SetActive(m_lblStarLevel.gameObject, true);
						m_lblStarLevel.text = "+" + m_item.StarLevel.ToString();
					}
					else
					{
						NGUITools.SetActive(m_lblStarLevel.gameObject, false);
					}
				}
				if (m_lblStrengthLevel != null)
				{
					if (m_item.m_strengthenLevel != 0)
					{
						m_lblStrengthLevel.text = string.Format("+{0}", m_item.m_strengthenLevel);
					}
					else
					{
						m_lblStrengthLevel.text = string.Empty;
					}
				}

				// Only the slot at index 0 is ticked; other slots' toggles are not touched.
				if (nIndex == 0 && m_toggCheck != null)
				{
					m_toggCheck.value = true;
				}
				if (m_lblFight != null)
				{
					m_lblFight.text = string.Format(DataManager.GetStringLangById(510000771), DataManager.GetStringLangById(510000770));
				}
				if (m_lblLevel != null)
				{
					m_lblLevel.text = string.Format(DataManager.GetStringLangById(510000772), m_item.m_pProto.levelLimit);
				}
			}
        }
    }

    /// <summary>
    /// Takes the minimum of held/needed over each material, the part item and the money, using
    /// integer division. For example, 10 of 3 needed gives 3, 5 of 2 gives 2 and 4500 of 1000 gives
    /// 4, so the result is 2.
    /// </summary>
    public void RefreshMakeNum()
    {
        m_canMakeNum = 0;
        if (canMakeNum != null)
        {
            ItemBlueprint itemBp;
            if (ItemBlueprint.mTemplateList.TryGetValue(m_item.m_pProto.itemId, out itemBp))
            {
                // Starts at the maximum so the first requirement always lowers it; a blueprint
                // with no requirements keeps uint.MaxValue.
                m_canMakeNum = uint.MaxValue;
                for (int i = 0; i < itemBp.needitemid.Length; i++)
                {
                    if (itemBp.needitemid[i] != 0 && itemBp.needitemcount[i] > 0)
                    {
                        uint make = Hero.MyHero.GetItemStorage().GetItemCount(itemBp.needitemid[i], false) / itemBp.needitemcount[i];
                        if (m_canMakeNum > make)
                        {
                            m_canMakeNum = make;
                        }
                    }
                }
                if (itemBp.needpartitemid != 0 && itemBp.needpartitemnum > 0)
                {
                    uint make = Hero.MyHero.GetItemStorage().GetItemCount(itemBp.needpartitemid, false) / itemBp.needpartitemnum;
                    if (m_canMakeNum > make)
                    {
                        m_canMakeNum = make;
                    }
                }
                if (itemBp.needmoneynum != 0)
                {
                    uint make = (uint)Hero.MyHero.GetMoney(itemBp.needmoneytype) / itemBp.needmoneynum;
                    if (m_canMakeNum > make)
                    {
                        m_canMakeNum = make;
                    }
                }
            }
            if (m_canMakeNum == 0)
            {
                canMakeNum.text = string.Empty;
            }
            else
            {
                // Counts above 999 get a plus sign, so 1500 shows as "[1500+]". Zero shows
                // nothing.
                canMakeNum.text = string.Format("[{0}{1}]",m_canMakeNum,m_canMakeNum>999?"+":string.Empty);
            }
        }
    }

    /// <summary>
    /// Scans slots 20 to 320 inclusive. It adds the stack size of each non-default blueprint whose
    /// hero type limit, level and blueprint part match this slot's item.
    /// </summary>
    public void RefreshPaperIcon()
    {
        m_hasPaperNum = 0;
        if (paperIcon != null)
        {
            Item tempItem = null;
            for (uint i = 20; i <= 320; i++)
            {
                tempItem = Hero.MyHero.GetItemStorage().GetItem(i);
                if (tempItem != null && tempItem.GetBlueprint() != null && tempItem.GetBlueprint().isdefault == '0' &&
                    tempItem.m_pProto.heroTypeLimit == m_item.m_pProto.heroTypeLimit && tempItem.m_pProto.level == m_item.m_pProto.level && tempItem.GetBlueprint().part == m_item.GetBlueprint().part)
                {
                    m_hasPaperNum += tempItem.GetOverlap();
                }
            }
            if (m_hasPaperNum == 0)
            {
                paperIcon.SetActive(false);
            }
            else
            {
                paperIcon.SetActive(true);
            }
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
    }

    #region Event Functions

    /// <summary>
    /// Subscribing on enable and removing on disable keeps hidden slots from handling events.
    /// </summary>
    private void OnEnable()
    {
        MPEventManager.Instance.onMPEvent += OnEventHand;
    }

    private void OnDisable()
    {
        MPEventManager.Instance.onMPEvent -= OnEventHand;
    }

    /// <summary>
    /// Shows whatever strengthen level the held Item now reports, so it depends on that object
    /// having already been updated.
    /// </summary>
    private void OnEventHand(MPEventArgs args)
    {
        if (args.Type == MPETypes.EQUIP_STRENGTH_SUCCESS
            || args.Type == MPETypes.EQUIP_INHERITE_SUCCESS)
        {
            if (m_item != null && m_lblStrengthLevel != null)
            {
                if (m_item.m_strengthenLevel != 0)
                {
                    m_lblStrengthLevel.text = string.Format("+{0}", m_item.m_strengthenLevel);
                }
                else
                {
                    m_lblStrengthLevel.text = string.Empty;
                }
            }
        }
    }

    #endregion
}
