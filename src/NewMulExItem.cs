/*
 * Renders one cell of a multi-requirement exchange grid from a NewMulExData record. OnReset picks
 * a currency or item icon and quality sprite, then shows either the reward amount alone or the
 * hero's held count against the needed count, with an add or equals marker. OnClick opens an item
 * tip or a money tip for the same id.
 */
using UnityEngine;
using ZalleVik;

public class NewMulExItem: UIItemSlot
{
	public UISprite sp_icon;
	public UISprite sp_quality;
	public UILabel lbl_num_req;
	public UILabel lbl_num_reward;
	public GameObject addFlag;
	public GameObject equalFlag;

	public NewMulExData data;

	protected override void OnReset()
	{
		base.OnReset();
		data = GetItemData<NewMulExData>();

		// A slot with no data is hidden and nothing else in it is updated.
		if( data == null)
		{
			gameObject.SetActive(false);	
			return;		
		}

		if( data.itemId > 0)
		{
			if ( data.isMoney)
			{
				DataManager.GetIconPathByMoneyType( sp_icon, (CurrencyType)data.itemId );
				DataManager.GetCurrencyQualitySprite( (CurrencyType)data.itemId, sp_quality );
			}
			else
			{
				DataManager.GetItemIconPath( data.itemId, sp_icon );
				DataManager.GetItemQualitySprite( data.itemId, sp_quality );
			}

			// Reward cells show only the amount and hide both markers, since the reward is
			// appended after every requirement.
			if( data.rewardFlag)
			{
				lbl_num_reward.text = string.Format( "{0}", data.needNum );
				lbl_num_req.text = string.Empty;

				addFlag.SetActive (false);
				equalFlag.SetActive (false);
			}
			else
			{		
				uint count = 0;
				if ( data.isMoney)
				{
					count = (uint)Hero.MyHero.GetMoney( data.itemId);	
				}
				else
				{
					count = Hero.MyHero.GetItemStorage().GetItemCount(data.itemId, false);	
				}

				lbl_num_reward.text = string.Empty;
				// Example: holding 3 of 5 needed gives "3/5" with the held count in the shortfall
				// color tag, and holding 5 or more uses the other tag.
				if( count < data.needNum)
				{
					lbl_num_req.text = string.Format("[FF0000FF]{0}[-][3A3A3AFF]/{1}[-]", count, data.needNum );
				}
				else
				{
					lbl_num_req.text = string.Format("[19F415FF]{0}[-][3A3A3AFF]/{1}[-]", count, data.needNum );
				}
				
				// The final requirement shows the equals marker and earlier ones show the add
				// marker.
				if (data.lastReqFlag)
				{
					addFlag.SetActive (false);
					equalFlag.SetActive (true);
				}
				else
				{
					addFlag.SetActive (true);
					equalFlag.SetActive (false);
				}
			}
		}
		
	}

	void OnClick()
	{
		UIGameItemData itemData;
		if (data.isMoney)
		{
			itemData = Item.CreateGameItemDataMoney((CurrencyType)data.itemId, 1);		
		}
		else
		{
			itemData = Item.CreateGameItemData(data.itemId, 1);
		}

		// Without a pItem, the money tip is shown using the data's currencyType.
		if ( null != itemData.pItem )
		{
			GameTipItem form = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
			form.SetItem(itemData.pItem, GameTipFormPriority.TOP_RIGHT, true);
		}
		else
		{
			GameTipMoney form = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
			form.SetMoney(itemData.currencyType);
		}
	}
}
