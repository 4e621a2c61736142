/*
 * Ranking window that keeps its latest instance in a static field so row slots can ask which table
 * is current. It listens for hero attribute changes from Awake until OnDestroy and refreshes the
 * currency labels when gold, silver or bind gold change while it is active. Each tab handler
 * switches to its FightingView table, refreshes it with a list type and asks the server for
 * ranking list 0, 1 or 2.
 */
using UnityEngine;
using ZalleVik;


public class RankingView : TableForm
{
	public static RankingView mInstance;
	public UILabel lblGold;
	public UILabel lblSilver;
	public UILabel lblBindGold;

	#region 基类方法实现

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_RANK;
	}

	protected override void Awake()
	{
		base.Awake();
		mInstance = this;
		// Removed again in OnDestroy, so the hero does not keep a handler on a destroyed view.
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;

	}

	public override void Open()
	{
		base.Open();
	}



	protected override void OnClose()
	{
		base.OnClose();
	}



	protected override void OnReset()
	{
		showMoney();
	}
	#endregion


	#region 自定义方法实现
	private void showMoney()
	{
		RefreshCurrencyNum();
	}
	void OnDestroy()
	{
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
		
	}
	void OnClickClose()
	{
		Form.SafeClose(ZalleVik.FormType.FORM_TYPE_RANK);
	}



	void myOnAtrDataChanged(uint attrId)
	{
		// An inactive view skips the refresh; OnReset redraws the currency when the form is shown
		// again.
		if (!gameObject.activeSelf)
			return;
 		if (attrId == (uint)AttributeType.atGold || attrId == (uint)AttributeType.atSilver || attrId == (uint)AttributeType.atBindGold)
		{
			showMoney();
		}
	}

	//得到对应排名的图片
	public static string GetPositionSprite(uint pos)
	{
		// Ranks 1 to 3 map to medal sprites; any other rank returns an empty string.
		string position = string.Empty;
		switch (pos)
		{
			case 1:
				position = "mu_abattoir_1";
				break;
			case 2:
				position = "mu_abattoir_2";
				break;
			case 3:
				position = "mu_abattoir_3";
				break;
		}
		return position;
	}

	public void OnClickLevelRank()
	{
		FightingView fv = SetNextTable("FightinglView1") as FightingView;

		// Refreshes through the static FightingView instance rather than the table returned above.
		FightingView.mInstance.RefreshData(RANKINGLISTTYPE.RANKINGLISTTYPE_LEVEL);
		GameSession.Instance.SendGetRankingList(0);
	}

	//点击战力排行 切换到对应的表
	public void OnClickFightRank()
	{
		FightingView fv = SetNextTable("FightinglView2", true) as FightingView;
		if (fv != null)
		{
			fv.RefreshData(RANKINGLISTTYPE.RANKINGLISTTYPE_FIGHTING);
		}
		GameSession.Instance.SendGetRankingList(1);
	}

    //点击江山排行，切换到对应的排行表
    void OnClickGangRank()
    {
		FightingView fv = SetNextTable("FightinglView3", true) as FightingView;
        if (fv != null)
        {
            fv.RefreshData(RANKINGLISTTYPE.RANKINGLISTTYPE_JIANGSHAN_BANGHUI);
        }
        GameSession.Instance.SendGetRankingList(2);
    }


	

	#endregion
}
