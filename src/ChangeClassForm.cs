/*
 * Drives the class-change window. On open it reads the hero's current class, or the role creator's
 * choice, lists the follow-up classes from HeroCreateInfo templates in classGrid, and selects the
 * first one. Each selection fills the name, description, stat sliders and a talent spell grid. It
 * then shows a preview either through characterModel or through per-class GameObjects cached in
 * m_cacheGO. The grid select handlers are added in OnOpen and removed in OnClose, which also
 * releases the preview, and the confirm button and OnClickOk apply the same quest and level gate
 * before the change request is sent.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

/// <summary>
/// 转职界面
/// </summary>
public class ChangeClassForm : TableForm
{
	public static ChangeClassForm Instance;
	public UIItemGrid classGrid;
	public UILabel calssName;		
	public UILabel classDesc;	
	public UIItemGrid talentSpellGrid;
	public UISlider attrHurt;
	public UISlider attrDistance;
	public UISlider attrLive;
	public UILabel levelNeed;
	/// <summary>
	/// Class picked in classGrid; it is reset to null on each open and read by OnClickOk and
	/// ReOpen.
	/// </summary>
	public HeroCreateInfo changedClass;
	public UIInput AccountName;
	
	public UILabel lblSpellName;
	public UILabel lblSpellDes;
	/// <summary>
	/// Minimum hero level for the change; both the button state and OnClickOk compare against it.
	/// </summary>
	private const int CHANGE_CLASS_LEVEL_LIMIT = 30;
	public UISprite subClassSpr;
	public UISprite curClassSpr;
	public UILabel curClassLbl;
	public GameObject firename_yes;
	public GameObject firename_no;
	public UIButton btnchange;

	/// <summary>
	/// Anchor found by name in Awake, only when AccountName is assigned; it is passed by ref to
	/// FormManager.LoadItem for cached previews.
	/// </summary>
	private GameObject m_posC;

	[HideInInspector]
	private UIItemSlot oldSelect;
	private UIItemSlot oldSelectSpell;

	/// <summary>
	/// Preview objects keyed by EnumFlagToIndex of the class, used only when characterModel is not
	/// assigned; OnClose returns the entries to the pool and then clears the dictionary.
	/// </summary>
	Dictionary<int, GameObject> m_cacheGO = new Dictionary<int, GameObject>();


	[HideInInspector]
	public PlayerClass m_CurPlayerClass = PlayerClass.CLASS_ZHANSHI;

	/// <summary>
	/// Blocks OnSelectChange until OnOpen has filled the grid, and again after OnClose.
	/// </summary>
	private bool m_Opened = false;
	public ChangeClassModel characterModel = null;
	protected override void Awake()
	{
		base.Awake();		
		Instance = this;	

		if (characterModel != null)
		{
			characterModel.baseForm = this;
		}

		if (AccountName != null)
		{
			string resPath = "characterPos";
			m_posC = GameObject.Find(resPath);
		}
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_CHANGE_CLASS;
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		if (RoleCreatorView.Instance != null)
		{
			ShowFireName(RoleCreatorView.Instance.isFireName);
		}

		//职业列表
		uint currentClass = 0x00000000;
		if (RoleCreatorView.Instance == null)
		{
			currentClass = (uint)Hero.MyHero.Class;
		}
		else
		{
			currentClass = (uint)RoleCreatorView.Instance.heroCreateInfo.index;
		}

		classGrid._OnSelect += OnSelectChange;
		//显示职业可选列表
		changedClass = null;
		// Shift and + bind looser than *, so this is 1 shifted by (log2 of the current flag) times
		// 3 plus 4. For currentClass 1 the shift is 4, so 16, 32 and 64 are tried; for 2 the shift
		// is 7, so 128, 256 and 512 are tried.
		uint classStart = 1u << (int)(Mathf.Log(currentClass) / Mathf.Log(2f)) * 3 + 4;
		List<UIItemData> classes = new List<UIItemData>();

		// Only flags present in mTemplateList are listed, so the grid can hold fewer than three
		// entries.
		for (uint i = classStart; i < classStart << 3; i <<= 1)
		{
			HeroCreateInfo info = null;
			if (HeroCreateInfo.mTemplateList.TryGetValue(i, out info))
			{
				classes.Add(info);
			}
		}
		classGrid.DataProvider = classes;

		// Set before SelectItemSlot(0) so that the selection callback is not rejected by its
		// m_Opened guard.
		m_Opened = true;
		classGrid.SelectItemSlot(0);

		switch (currentClass)
		{
			case (uint)PlayerClass.CLASS_ZHANSHI:
				curClassSpr.spriteName = "icon2_class_1";
				break;
			case (uint)PlayerClass.CLASS_QIANGJIANSHI:
				curClassSpr.spriteName = "icon2_class_2";
				break;
			case (uint)PlayerClass.CLASS_FASHI:
				curClassSpr.spriteName = "icon2_class_8";
				break;
		}

		HeroCreateInfo classInfo;
		if (HeroCreateInfo.mTemplateList.TryGetValue(currentClass, out classInfo))
		{
			curClassLbl.text = DataManager.GetStringLangById(classInfo.nameid);
		}
		//天赋技能列表
		talentSpellGrid._OnSelect += OnSelectChangeSpell;
		// Same gate as OnClickOk: the first quest log's condition type, its slot and a hero level
		// of at least CHANGE_CLASS_LEVEL_LIMIT must all pass for the button to be enabled.
		if (btnchange != null)
		{
			if (Hero.MyHero.m_QuestLogs[0].m_questProto.condition_type == 30
				&& Hero.MyHero.m_QuestLogs[0].GetSlot() != 224
				&& Hero.MyHero.Level >= CHANGE_CLASS_LEVEL_LIMIT)
			{
				UnityHelper.SetBtn(btnchange, true, string.Empty);
			}
			else
			{
				UnityHelper.SetBtn(btnchange, false, string.Empty);
			}
		}
	}

	/// <summary>
	/// Plays the chosen talent's animation on the current preview, taken from characterModel when
	/// present and otherwise from the cache; selecting the same slot again does nothing.
	/// </summary>
	private void OnSelectChangeSpell(UIItemSlot selected)
	{
		if (selected != null && oldSelectSpell != selected)
		{
			NewClassSpellSlot classspell = (NewClassSpellSlot)selected;
			if (Instance.characterModel != null)
			{
				SpellView.PlaySpellAnim(classspell.data.SpellId, Instance.characterModel.go, false);
			}
			else
			{
				SpellView.PlaySpellAnim(classspell.data.SpellId, Instance.GetPlayerObject(), false);
			}
			oldSelectSpell = selected;
		}
	}

	/// <summary>
	/// Ignored for null, for a repeated selection, and while the form is closed.
	/// </summary>
	private void OnSelectChange(UIItemSlot selected)
	{
		if (selected == null)	return;
		if (oldSelect == selected)	return;
		if (m_Opened == false)	return;

		changedClass = selected.GetItemData<HeroCreateInfo>();
		subClassSpr.spriteName = "icon2_class_" + changedClass.index;
		calssName.text = DataManager.GetStringLangById(changedClass.nameid);		
		classDesc.text = DataManager.GetStringLangById(changedClass.des);		

		// Talents shown are templates with learn type 0, spell level 1 and requireClass equal to
		// the chosen class index.
		List<UIItemData> talentSpells = new List<UIItemData>();
		foreach (var pair in Spell_Learn.mTemplateList)
		{
			if (pair.Value.spellLearnType == 0 && pair.Value.requireClass == changedClass.index
				&& pair.Value.spellLevel == 1)
			{
				talentSpells.Add(pair.Value);
			}
		}
		talentSpellGrid.DataProvider = talentSpells;
		// Cleared so that the first talent click on the new list plays, even on a slot object that
		// was selected before.
		this.oldSelectSpell = null;

		// Template stats are divided by 10000 and clamped: a damage of 6500 gives 0.65, and 15000
		// gives 1.
		attrHurt.value = Mathf.Clamp01((float)changedClass.damage / 10000);
		attrDistance.value = Mathf.Clamp01((float)changedClass.distance / 10000);
		attrLive.value = Mathf.Clamp01((float)changedClass.survival / 10000);
		levelNeed.text = DataManager.GetStringLangById(changedClass.conditions);

		// Must be set before characterModel.Open, which reads m_CurPlayerClass to pick the model
		// path and camera.
		m_CurPlayerClass = (PlayerClass)changedClass.index;
		//显示新形象
		if (characterModel != null)
		{
			characterModel.Open(changedClass);
		}
		else
		{
			int index = UnityHelper.EnumFlagToIndex((int)m_CurPlayerClass);
			// Hides every other cached preview so that only the selected class stays visible.
			InVisibleCache(index);
			if (m_cacheGO.ContainsKey(index) == false)
			{
				HeroCreateInfo currentSelfClass;
				HeroCreateInfo.mTemplateList.TryGetValue((uint)m_CurPlayerClass, out currentSelfClass);
				GameObject playerObject = new GameObject();
                // 加载预制物 
                FormManager.LoadItem(index, m_CurPlayerClass, currentSelfClass.body, currentSelfClass.weapon, 0, 0, 0, ref m_posC, ref playerObject, FormType.FORM_TYPE_CHANGE_CLASS, LoadComplete);
                
				// Caches whatever LoadItem left in the ref playerObject under this index; later
				// selections of the class reuse it through LoadComplete.
				m_cacheGO.Add(index, playerObject);
			}
			else
			{
				LoadComplete(m_cacheGO[index]);
			}
		}
		
		// Refreshes every class slot's selected sprite against the new m_CurPlayerClass.
		ChangeClassSlot[] changeClassSlots = classGrid.GetComponentsInChildren<ChangeClassSlot>();
		for (int i = 0; i < changeClassSlots.Length; i++)
		{
			changeClassSlots[i].SwitchSlectSprite();
		}
		oldSelect = selected;
	}

	/// <summary>
	/// Rebuilds the characterModel preview for the last chosen class and always reports success.
	/// </summary>
	public override bool ReOpen()
	{
		if (characterModel != null)
		{
			characterModel.Close();
			characterModel.Open(changedClass);
		}
		return true;
	}

	protected override void OnReset()
	{
		base.OnReset();
	}

	/// <summary>
	/// Returns the cached preview for m_CurPlayerClass, or null when none has been loaded.
	/// </summary>
	public GameObject GetPlayerObject()
	{
		int index = UnityHelper.EnumFlagToIndex((int)m_CurPlayerClass);
		if (m_cacheGO.ContainsKey(index))
		{
			return m_cacheGO[index];
		}
		return null;
	}

	/// <summary>
	/// Shared callback for both fresh loads and cache hits. It resets the scale, points the
	/// mouse-rotation panel at the object, shows it and schedules CheckItem 0.2 seconds later.
	/// </summary>
	public void LoadComplete(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		if (gameObject.GetComponent<PanelWithMouse>() != null)
		{
			gameObject.GetComponent<PanelWithMouse>().target = obj.transform;
		}
		obj.SetActive(true);
		this.Invoke("CheckItem",0.2f);
	}

	/// <summary>
	/// Clicks the first talent slot and opens its tip so that a spell description appears without
	/// user input; it relies on the talent grid having been filled by OnSelectChange.
	/// </summary>
	void CheckItem()
	{
		NewClassSpellSlot[] newClassSpellSlots = talentSpellGrid.GetComponentsInChildren<NewClassSpellSlot>();
		newClassSpellSlots[0].OnClickItem();
		newClassSpellSlots[0].OnClickTip();
	}

	protected void InVisibleCache(int index)
	{
		foreach (var pair in m_cacheGO)
		{
			if (pair.Value != null && pair.Key != index)
			{
				pair.Value.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Removing both handlers matches the += in OnOpen, so reopening the form does not stack
	/// subscriptions.
	/// </summary>
	protected override void OnClose()
	{
		base.OnClose();
		m_Opened = false;
		classGrid._OnSelect -= OnSelectChange;
		if (characterModel != null)
		{
			characterModel.Close();
		}
		else
		{
			foreach (var pair in m_cacheGO)
			{
				if (pair.Value != null)
				{
                    // 对象池 
					ObjectPool.Instance.DestroyObject(pair.Value, true);
				}
			}
			m_cacheGO.Clear();
		}
		oldSelect = null;
		talentSpellGrid._OnSelect -= OnSelectChangeSpell;
	}

	/// <summary>
	/// Checks the gate again rather than relying on the button state. With no class picked it shows
	/// one message, and when the gate fails it shows another.
	/// </summary>
	void OnClickOk()
	{
		if (Hero.MyHero.m_QuestLogs[0].m_questProto.condition_type == 30
			&& Hero.MyHero.m_QuestLogs[0].GetSlot() != 224
			&& Hero.MyHero.Level >= CHANGE_CLASS_LEVEL_LIMIT)
		{
			if (changedClass == null)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001182), true);
				return;
			}
			Hero.MyHero.GameServerSession.m_CharacterHandler.SendChangeClass(changedClass.index);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001183), true);
		}
	}

	void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_CHANGE_CLASS);
	}

	void OnClickOpenRole()
	{
		MainUILayer.Instance.SwitchForm("RoleCreator");
	}

	/// <summary>
	/// Creates a character from RoleCreatorView's chosen class and the trimmed name, so it needs
	/// RoleCreatorView.Instance.
	/// </summary>
	void OnClickCreate()
	{
		Hero.MyHero.m_ChooseClass = (PlayerClass)RoleCreatorView.Instance.m_CurPlayerclass;

		Hero.MyHero.GameServerSession.m_CharacterHandler.SendCreateCharacter(AccountName.value.Trim(), (byte)RoleCreatorView.Instance.m_CurPlayerclass, 0);
	}

	private void ShowFireName(bool isShow)
	{
	}

	void OnClickFireName()
	{
		if (RoleCreatorView.Instance.isFireName)
		{
			ShowFireName(false);
		}
		else
		{
			ShowFireName(true);
		}
	}

	/// <summary>
	/// Fills the name box from RoleCreatorView, using isFireName to choose between its two name
	/// generators.
	/// </summary>
	void OnClickRandom()
	{
		if (RoleCreatorView.Instance.isFireName)
		{
			AccountName.value = RoleCreatorView.Instance.GetName();
		}
		else
		{
			AccountName.value = RoleCreatorView.Instance.GetNormalName();
		}
	}
}
