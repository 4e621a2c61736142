/*
 * Shows one first-charge reward entry in a list. On reset it reads the slot's
 * FirstChargeAwardItemData. An item entry shows the item icon, count and quality frame. A money
 * entry picks a currency icon by money type, shows the count and clears the frame. Clicking an
 * item entry opens a tip form.
 */
using ZalleVik;
using UnityEngine;

/// <summary>
/// 首冲达到要求豪礼格子
/// </summary>
public class FirstChargeAwardSlot : UIItemSlot {

	public UISprite icon;
	public UISprite iconBk;
	public UILabel lblName;
	public UILabel lblNum;
	public UISprite iconQuality;

	private ItemPrototype itemPro;
	#region MonoBehaviour
	void Start() {

	}

	void OnDestroy() {
	}

	protected override void OnReset()
	{
		base.OnReset();

		FirstChargeAwardItemData aData = GetItemData<FirstChargeAwardItemData>();
		if (aData != null){
			switch (aData.m_type){
			case FirstChargeAwardItemData.E_FIRSTCHARGEAWARD_TYPE.E_FIRSTCHARGEAWARD_ITEM:{
				// For item entries m_data holds the item id. It is cast directly, while the money
				// branch converts it with Convert.ToUInt32.
				uint id = (uint)aData.m_data;
				DataManager.GetItemIconPath(id, icon);
				lblNum.text = aData.m_count.ToString();
				DataManager.GetItemQualitySprite(id, iconQuality);
			} break;
			case FirstChargeAwardItemData.E_FIRSTCHARGEAWARD_TYPE.E_FIRSTCHARGEAWARD_MONEY:{
				uint moneyType = System.Convert.ToUInt32(aData.m_data);
				// Money types other than 1, 2 and 3 leave the icon's previous sprite in place.
				switch (moneyType){
				case 1:
					icon.spriteName = "icon_yiyuan";
					break;
				case 3:
					icon.spriteName = "icon_yuanbao_bang";
					break;
				case 2:
					icon.spriteName = "icon_yuanbao";
					break;
				}
				
				
				lblNum.text = aData.m_count.ToString();
				// Currency rewards have no quality, so the frame sprite is emptied rather than
				// left from an earlier item.
				iconQuality.spriteName = string.Empty;
				} break;
			}

			// Runs after either branch and resizes the icon to its sprite's native size.
			icon.MakePixelPerfect();
		}
	}

	#endregion
	
	#region Overrides 
	protected override void UnSelected()
	{
		base.UnSelected();
	}
	
	protected override void OnSelected()
	{
		base.OnSelected();
	}

	
	#endregion

	private void OnClickGet()
	{
		
	}

	void OnClick()
	{
		var mData = GetItemData<FirstChargeAwardItemData>();
		if (mData != null) {
			// Only item entries react to a click; money entries do nothing.
			if (mData.m_type == FirstChargeAwardItemData.E_FIRSTCHARGEAWARD_TYPE.E_FIRSTCHARGEAWARD_ITEM){
				MainUILayer.Instance.PushForm("GameTip");
			}
		}
	}
}
