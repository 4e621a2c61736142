/*
 * Marks one territory cell with its owner. The item data can be a ManorBid or a ManorConfig. A bid
 * from the hero's own gang shows that owner directly; any other bid is replaced by its config
 * through ManorConfig.mTemplateList. flagInfo records which case ran: -1 for the hero's own bid,
 * -2 when TerritoryTaxForm.Instance.hasBuyList is empty, -3 for level 1 or 2 territories, and -4
 * otherwise.
 */
using ZalleVik;
using UnityEngine;

public class TerritoryTaxSlot : UIItemSlot
{
	public GameObject flagCanBuy;
	public GameObject flagHasOwner;
	public UILabel gangName;
	public ManorBid dataTemp;
	public ManorConfig dataConfig;
	int flagInfo = 0;
	protected override void OnReset()
	{
		base.OnReset();
		dataTemp = GetItemData<ManorBid>();
		dataConfig = GetItemData<ManorConfig>();
		if (dataTemp == null && dataConfig == null)
		{
			return;
		}

		if(dataTemp!= null)
		{
			if(Hero.MyHero.GameServerSession.GsPhyId == (long)dataTemp._globalGangId._gsId
				&& dataTemp._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
			{
				flagCanBuy.SetActive(false);
				flagHasOwner.SetActive(true);
				gangName.text = string.Format(DataManager.GetStringLangById(510001434), dataTemp._globalGangId._gsId, dataTemp._gangName);
				flagInfo = -1;
				return;
			}
			// Replaces any ManorConfig taken from the item with the one stored for the bid's manor
			// id.
			ManorConfig.mTemplateList.TryGetValue(dataTemp._manorId, out dataConfig);
		}

		if (TerritoryTaxForm.Instance.hasBuyList.Count == 0)
		{//自己没有领地
			flagCanBuy.SetActive(false);
			// In every branch flagCanBuy stays hidden. The owner label shows the gang registered
			// for this territory in gangManorDic, if there is one.
			if(Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic.ContainsKey(dataConfig._id))
			{
				flagHasOwner.SetActive(true);
				ManorBid info = Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic[dataConfig._id];
				gangName.text = string.Format(DataManager.GetStringLangById(510001434), info._globalGangId._gsId, info._gangName);
			}
			else
				flagHasOwner.SetActive(false);
			flagInfo = -2;
		}
		else
		{//自己有领地
			if (dataConfig._level == 1 || dataConfig._level == 2)
			{
				flagCanBuy.SetActive(false);
				if (Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic.ContainsKey(dataConfig._id))
				{
					flagHasOwner.SetActive(true);
					ManorBid info = Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic[dataConfig._id];
					gangName.text = string.Format(DataManager.GetStringLangById(510001434), info._globalGangId._gsId, info._gangName);
				}
				else
					flagHasOwner.SetActive(false);
				flagInfo = -3;
			}
			else
			{
				flagCanBuy.SetActive(false);
				if (Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic.ContainsKey(dataConfig._id))
				{
					flagHasOwner.SetActive(true);
					ManorBid info = Hero.MyHero.GameServerSession.m_GangHandler.gangManorDic[dataConfig._id];
					gangName.text = string.Format(DataManager.GetStringLangById(510001434), info._globalGangId._gsId, info._gangName);
				}
				else
					flagHasOwner.SetActive(false);
				flagInfo = -4;
			}
		}
	}
}
