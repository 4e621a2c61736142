/*
 * Shows one seven-day achievement with its reward, its progress and a button whose meaning follows
 * the achievement's state. Progress comes from the hero's achievement table keyed by conditionid,
 * or from a zero-progress record when none exists. The button either sends the player to the
 * activity that advances the goal or asks the server to finish it. A finish request is sent only
 * once the hero is at least limitDay days old and the achievement's bit in achievementFlag is
 * clear.
 */
using System;
using UnityEngine;
using ZalleVik;

public class SevenRewardSlot : UIItemSlot
{
	public UILabel m_lbl_itemCondition;
	public UISprite m_img_quest;
	public UISprite m_img_quality;
	public UILabel m_lbl_itemNum;
	public UILabel m_lbl_progress;
	public UILabel m_lbl_score;
	public UIButton btn_get;
	public GameObject yilingqu;
	public Achievement achievement;
	AchievementData achievementData;
	public TopDay.SevenState state = TopDay.SevenState.NotFinish;
	protected override void OnReset ()
	{
        base.OnReset();
        achievement = this.GetItemData<Achievement>();
		if(achievement != null)
		{
			if(!Hero.MyHero._achievements.TryGetValue(achievement.conditionid, out achievementData))
			{
				achievementData = new AchievementData();
				achievementData.conditionProtoId = achievement.conditionid;
				achievementData.num = 0;
				achievementData.achievenemId = 0;
			}
			// An item reward sets the icon and count first; a currency reward is applied
			// afterwards, so if both ids are set the currency replaces them.
			if(achievement.rewardattrid != 0)
			{
				DataManager.GetItemIconPath((uint)achievement.rewardattrid,m_img_quest);
				DataManager.GetItemQualitySprite((uint)achievement.rewardattrid,m_img_quality);
				m_lbl_itemNum.text = achievement.rewardattnum.ToString();
			}
			if(achievement.rewardtitleid != 0)
			{
				DataManager.GetIconPathByMoneyType(m_img_quest,(CurrencyType)achievement.rewardtitleid);
				DataManager.GetCurrencyQualitySprite((CurrencyType)achievement.rewardtitleid,m_img_quality);
				m_lbl_itemNum.text = achievement.rewardcurrenyNum.ToString();
			}
			string achDesc = AchievementData.GetAchievementDesc(achievement);
			m_lbl_itemCondition.text = "[" + achievement.color + "]" + achDesc + "[-]";
            m_lbl_score.text = achievement.score.ToString();
			m_lbl_progress.text = AchievementData.GetAchievementProgress(achievement,achievementData.num);
			RefreshBtn();
        }
	}

	/// <summary>
	/// Below conditionnum the button is a go button, the progress is red and the state is
	/// NotFinish. At or above it, the state is Complete while CanBeFinished holds and taken
	/// otherwise. When the yilingqu marker exists, the taken case shows the marker and hides the
	/// button without touching state or colour.
	/// </summary>
	private void RefreshBtn(){
		if(achievementData.num < achievement.conditionnum){
			if(yilingqu != null){
				yilingqu.SetActive(false);
			}
			m_lbl_progress.color = Color.red;
			UnityHelper.ShowOrHideBtn(btn_get, true, DataManager.GetStringLangById(510000509),"AnNiu(Da)");
			state = TopDay.SevenState.NotFinish;
		}else{
			if(CanBeFinished()){
				if (yilingqu != null) {
					yilingqu.SetActive (false);
				}
				m_lbl_progress.color = Color.green;
				UnityHelper.ShowOrHideBtn (btn_get, true, DataManager.GetStringLangById (510000510),"AnNiu_1");
				state = TopDay.SevenState.Complete;
			}else{
				if(yilingqu != null){
					yilingqu.SetActive(true);
					btn_get.gameObject.SetActive(false);
				}else{
					m_lbl_progress.color = Color.green;
					UnityHelper.ShowOrHideBtn(btn_get, false, DataManager.GetStringLangById(510000511),"AnNiu_2");
					state = TopDay.SevenState.HadGet;
				}
			}
			
		}
	}

	/// <summary>
	/// Gets the achievement's bit position from DataManager and tests that bit in its day's flag
	/// word; pos 3 gives mask 8. A clear bit returns true, and every other path returns false.
	/// limitDay must be at least 1.
	/// </summary>
	private bool CanBeFinished(){
		int index = 0;
		int pos = 0;
		DataManager.Instance.GetAchievementIndex (achievement.id, ref index, ref pos);
		if(((uint)Hero.MyHero.achievementFlag[achievement.limitDay-1] & (1<<pos)) == 0)
		{
			return true;
		}
		if(Hero.MyHero.GetCreateDay() < achievement.limitDay)
		{
			return false;
		}
		return false;
	}

	/// <summary>
	/// Before the hero's creation day reaches limitDay, a finished achievement is refused with
	/// message 510000512.
	/// </summary>
	void OnClickBtn(){
		if(achievementData.num < achievement.conditionnum){
			OnClickGo();
		}else{
			int createDay = Hero.MyHero.GetCreateDay();
			if(createDay < achievement.limitDay){
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000512), true);
				return;
			}
			if(CanBeFinished()){
				Hero.MyHero.GameServerSession.SendAchievementFinished(achievement.id);
			}
		}
	}

    /// <summary>
    /// Item rewards open the item tip and currency rewards the money tip; if neither id is set,
    /// nothing happens.
    /// </summary>
    void OnClickShowTip()
    {
		if(achievement.rewardattrid != 0)
		{
	        GameTipItem tips = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
	        UIGameItemData gameItemData = Item.CreateGameItemData((uint)achievement.rewardattrid);
	        tips.SetItem(gameItemData.pItem, (int)ITEM_TIP_TYPE.ITIP_YUANBAO, true);
		}else if(achievement.rewardtitleid != 0){
            UIGameItemData gameItemData = new UIGameItemData();
            gameItemData.currencyType = (CurrencyType)achievement.rewardtitleid;
            GameTipMoney moneyOut = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
			moneyOut.SetMoney(gameItemData.currencyType);
		}
    }
	/// <summary>
	/// Stops silently if the prototype is missing or its module fails the entry or open-time
	/// checks; module 0 skips those checks. Open forms down to the main view are closed before
	/// navigating.
	/// </summary>
	void OnClickGo(){
		AchievementProto templateInfo = null;
        if (!AchievementProto.mTemplateList.TryGetValue(achievement.conditionid, out templateInfo))
        {
            return;
        }
        uint id = templateInfo.moduleId;
		if(id != 0)
		{
			if (!UnityHelper.CheckCanEnter((int)id) )
	        {
	            return;
	        }
	        if (!UnityHelper.CheckCanEnterByOpenTime((int)id) )
	        {
	            return;
	        }
		}
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
        // openForm is read as form|method|method: the form is pushed, and each non-empty method
        // name is invoked on it after 0.2 seconds.
        if (templateInfo.openForm != string.Empty && templateInfo.openForm != "0")
        {
            string[] strArr = templateInfo.openForm.Split('|');
            if (strArr.Length == 0)
                return;
			//积分兑换
			if(strArr[0] == "jifen")
			{
				// In the jifen branch, the second part picks one of three shop views, and any
				// other value opens nothing.
				if(strArr[1] == "OnClickShopPvpView")
				{
					OnClickShopPvpView();
					return;
				}
				if(strArr[1] == "OnClickShopMasterView")
				{
					OnClickShopMasterView();
					return;
				}
				if(strArr[1] == "OnClickShopMaterialView")
				{
					OnClickShopMaterialView();
					return;
				}
				return;
			}

            Form form = MainUILayer.Instance.PushForm(strArr[0]);
            if (strArr.Length >= 2)
            {
                if (form != null && strArr[1] != string.Empty)
                {
                    form.Invoke(strArr[1], 0.2f);
                }
            }
            if (strArr.Length >= 3)
            {
                if (form != null && strArr[2] != string.Empty)
                {
                    form.Invoke(strArr[2], 0.2f);
                }
            }
        }
        else if (templateInfo.npcType != 0)
        {
            // With no openForm, a non-zero npcType sends the hero to the NPC with that function.
            Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction((NpcPrototype.NPCFlags)templateInfo.npcType));
            MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
        }
	}
    /// <summary>
    /// Each shop helper opens the shared ShopPvpView and sets which shop it lists.
    /// </summary>
    void OnClickShopPvpView()
    {
        ShopPvpView view1 = MainUILayer.Instance.PushForm("ShopPvpView") as ShopPvpView;
        
        view1.SetShopType(ShopItem.ShopType.e_shop_arena);
    }

	void OnClickShopMasterView()
	{
		ShopPvpView view1 = MainUILayer.Instance.PushForm("ShopPvpView") as ShopPvpView;
        
        view1.SetShopType(ShopItem.ShopType.e_shop_shisheng);
	}

    void OnClickShopMaterialView()
    {
        ShopPvpView view1 = MainUILayer.Instance.PushForm("ShopPvpView") as ShopPvpView;

        view1.SetShopType(ShopItem.ShopType.e_shop_demon);
    }
}
