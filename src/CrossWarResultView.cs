/*
 * Shows the blue and red side results of a cross war in two grids, each sorted by its own
 * selectable stat. Sort buttons store the stat for one side and mark the form dirty; OnReset then
 * re-sorts the result lists held by the session's cross handler and rebinds both grids. ShowResult
 * switches between the in-progress and final panels, picks the win or lose icon, and may open the
 * reward form two seconds later.
 */
using UnityEngine;
using ZalleVik;
public class CrossWarResultView : TableForm
{
	public static CrossWarResultView mInstance = null;
	public static CrossWarResultView Instance
	{
		get
		{
			return mInstance;
		}
	}
	public UIItemGrid gridblue;
	public UIItemGrid gridred;
	public GameObject gbGoing;
	public GameObject gbResult;
	
	public UISprite iconResult;
	
	public UILabel[]	lblNum = new UILabel[2];
	
	public Color color1;
	public Color color2;
	public Color colorled;
	public Color colorsubled;
	public UIToggle toggleB;
	public UIToggle toggleR;
	
	public GameObject gbReward1;
	public GameObject gbReward2;
	
	/// <summary>
	/// Current sort stat for each side; OnOpen sets both to killNum.
	/// </summary>
	ESortType m_sortTypeB;
	ESortType m_sortTypeR;
	
	protected override void Awake()
	{
		base.Awake();
		mInstance = this;
	}
	
	public void OnDestroy()
	{
		mInstance = null;
	}
	
	protected override void OnOpen()
	{
		// Both sides default to kill count before the base open runs, so the first sort uses it;
		// the red handler also switches its toggle on.
		OnClickkillNum ();
		OnClickkillNumR ();
		
		base.OnOpen ();
		
		lblNum[0].text = GameSession.Instance.m_crossHandler.m_lstResultBlue.Count.ToString();
		lblNum[1].text = GameSession.Instance.m_crossHandler.m_lstResultRed.Count.ToString();
	}
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_WAR_RESULT;
	}
	protected override void OnReset()
	{
		base.OnReset ();
		// Sorting happens in place on the session's lists, so any other reader of those lists sees
		// the new order.
		GameSession.Instance.m_crossHandler.m_lstResultBlue.Sort(SortBlue);
		GameSession.Instance.m_crossHandler.m_lstResultRed.Sort(SortRed);
		gridblue.DataProvider = GameSession.Instance.m_crossHandler.m_lstResultBlue;
		gridred.DataProvider = GameSession.Instance.m_crossHandler.m_lstResultRed;
	}
	
	private int SortBlue(UIItemData a, UIItemData b)
	{
		return Sort (a, b, m_sortTypeB);
	}
	private int SortRed(UIItemData a, UIItemData b)
	{
		return Sort (a, b, m_sortTypeR);
	}
	
	/// <summary>
	/// Orders descending by the chosen stat: with deadnum 5 against 3 it returns -1, so 5 comes
	/// first. Ties and unlisted sort types fall through to 0, which leaves their relative order up
	/// to List.Sort.
	/// </summary>
	private int Sort(UIItemData a, UIItemData b, ESortType sorttype)
	{
		CrossResult ca = a as CrossResult;
		CrossResult cb = b as CrossResult;
		switch (sorttype)
		{
		case ESortType.deadnum:
		{
			if (ca.deadnum > cb.deadnum)
			{
				return -1;
			}
			if (ca.deadnum < cb.deadnum)
			{
				return 1;
			}
		}

			break;
		case ESortType.killArrowNum:

		{
			if (ca.killArrowNum > cb.killArrowNum)
			{
				return -1;
			}
			if (ca.killArrowNum < cb.killArrowNum)
			{
				return 1;
			}
		}
			
			break;
		case ESortType.killNum:

		{
			if (ca.killNum > cb.killNum)
			{
				return -1;
			}
			if (ca.killNum < cb.killNum)
			{
				return 1;
			}
		}

			break;
		case ESortType.maxkillPlayrenum:

		{
			if (ca.maxkillPlayrenum > cb.maxkillPlayrenum)
			{
				return -1;
			}
			if (ca.maxkillPlayrenum < cb.maxkillPlayrenum)
			{
				return 1;
			}
		}

			break;
			
		}
		return 0;
	}
	
	
	protected override void OnClose()
	{
		// Cancels a pending OpenPriceForm so the reward form does not open after this one has
		// closed.
		CancelInvoke( );
	}
	
	void OnClickdeadnum()
	{
		m_sortTypeB = ESortType.deadnum;
		Dirty (true);
		toggleB.value = true;
	}
	void OnClickkillArrowNum()
	{
		m_sortTypeB = ESortType.killArrowNum;
		Dirty (true);
	}
	void OnClickkillNum()
	{
		m_sortTypeB = ESortType.killNum;
		Dirty (true);
	}
	void OnClickmaxkillPlayrenum()
	{
		m_sortTypeB = ESortType.maxkillPlayrenum;
		Dirty (true);
	}
	
	void OnClickdeadnumR()
	{
		m_sortTypeR = ESortType.deadnum;
		Dirty (true);
	}
	void OnClickkillArrowNumR()
	{
		m_sortTypeR = ESortType.killArrowNum;
		Dirty (true);
	}
	void OnClickkillNumR()
	{
		m_sortTypeR = ESortType.killNum;
		Dirty (true);
		toggleR.value = true;
	}
	void OnClickmaxkillPlayrenumR()
	{
		m_sortTypeR = ESortType.maxkillPlayrenum;
		Dirty (true);
	}
	void  OnClickClose()
	{
		Form.SafeClose ( FormType.FORM_TYPE_WAR_RESULT );
	}
	
	/// <summary>
	/// With bsort false the lists are rebound in their current order without re-sorting.
	/// </summary>
	public 	void ShowResult(ECrossResult state, bool bsort = true)
	{
		if (state == ECrossResult.Fighting)
		{
			gbGoing.SetActive( true );
			gbResult.SetActive( false );
		}
		else
		{
			gbGoing.SetActive( false );
			gbResult.SetActive( true );
			
			Debug.Log ("state:" + state);
			Debug.Log ("Hero.MyHero:" + Hero.MyHero.GetI32Value(HeroPropertyType.HERO_PT_CAMP));
			
			// On the shrine level subtype the success icon is shown whatever the state; elsewhere
			// success is shown only when the state's integer value equals the hero's camp value.
			if (Hero.MyHero.mapInfo.subType == (uint)LocationLogic.ELLevelSubType.EGLT_ESTINGSHRINE)
			{
				iconResult.spriteName = "lbl_success_2";
			}else
			if ((int)state == Hero.MyHero.GetI32Value(HeroPropertyType.HERO_PT_CAMP))
			{
				iconResult.spriteName = "lbl_success_2";
			}else
			{
				iconResult.spriteName = "lbl_fail_4";
			}
		}
			
		gbReward1.SetActive (state != ECrossResult.Fighting);
		gbReward2.SetActive (state != ECrossResult.Fighting);
		
		if (bsort)
		{
			GameSession.Instance.m_crossHandler.m_lstResultBlue.Sort(SortBlue);
			GameSession.Instance.m_crossHandler.m_lstResultRed.Sort(SortRed);
		}
		
		gridblue.DataProvider = GameSession.Instance.m_crossHandler.m_lstResultBlue;
		gridred.DataProvider = GameSession.Instance.m_crossHandler.m_lstResultRed;
		
		// A nonzero prize player makes the reward form open two seconds later, through Invoke by
		// method name.
		if (GameSession.Instance.m_crossHandler.m_prizePlayer != 0)
		{
			Invoke ("OpenPriceForm", 2f);
		}
	}
	void OpenPriceForm()
	{
		MainUILayer.Instance.PushForm ( "CrossWarRewardView" );
	}
}
