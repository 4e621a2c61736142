/*
 * Shows a gang boss clear ranking. On reset it copies every entry of the session's clear rank into
 * the grid and picks out the local hero's entry by matching its guid. It then fills the hero's own
 * labels from that entry and from the hero. Awake keeps the latest instance in a static field.
 * While the form is active, a clear-show event calls Dirty.
 */
using System.Collections.Generic;
using ZalleVik;
public class GangBossClearForm : TableForm
{
	public static GangBossClearForm Instance;
	public UIItemGrid playerGrid;
	public UIScrollView sc;
	public UISprite sp_icon;
	public UILabel lbl_rank;
	public UILabel lbl_level;
	public UILabel lbl_fight;
	public UILabel lbl_rward;
	public UILabel lbl_maxRank;
	public List<UIItemData> playerData = new List<UIItemData>();
	public GangBossPlayer myData;
	protected override void OnOpen()
	{
		base.OnOpen();
	}
	protected override void OnReset()
	{
		base.OnReset();
		// Clearing first stops entries from an earlier reset from piling up, and nulling myData
		// drops a stale match.
		playerData.Clear();
		myData = null;
		foreach(KeyValuePair<uint,UIItemData> kv in GameSession.Instance.gangClearRank.playerInfo)
		{
			playerData.Add(kv.Value);
			// If more than one entry matches, the last one wins.
			if(((GangBossPlayer)kv.Value).guidLow == Hero.MyHero.GuidLow)
				myData = ((GangBossPlayer)kv.Value);
		}
		playerGrid.DataProvider = playerData;
		// The scroll view is reset after the data is swapped, so the list starts from its first
		// entry.
		sc.ResetPosition();
		
		// The local player may be missing from the rank list; its own fields are then left blank.
		lbl_rank.text = myData != null ? myData.rank.ToString() : string.Empty;
		lbl_level.text = Hero.MyHero.Level.ToString();
		sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
		sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass(Hero.MyHero.Class);
		lbl_fight.text = Hero.MyHero.m_Fighting.ToString();
		lbl_rward.text = myData != null ? myData.reward.ToString() : string.Empty;
		lbl_maxRank.text = myData != null ? myData.selfRank.ToString() : string.Empty;
	}
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_BOSS_CLEAR;
	}
	void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_BOSS_CLEAR);
	}
	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}
	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events that arrive while the form's object is inactive are ignored.
		if(!gameObject.activeSelf)
			return;
		if(args.Type == MPETypes.GANG_BOSS_CLEAR_SHOW)
		{
			Dirty(false);
		}
	}
}
