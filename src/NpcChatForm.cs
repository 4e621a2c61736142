/*
 * Drives the NPC conversation panel. SetData records the chat, quest and NPC, and for big dialogs
 * may hand the scene to the NPC's controller. OnReset then picks the little sliding panel or the
 * big panel, loads portraits and flattens the ChatMenu lines into m_chatMenu. ShowDailog steps
 * through those lines, putting each on the NPC or player side and restarting the timer that Update
 * or the ShowLittle coroutine use to advance automatically. When the lines run out the form ends
 * the chat scene or pops itself, and on close CloseForm reports the ids to the callback before
 * clearing state; cinematic lines bypass this flow through CinematicActorDialog.
 */
using System;
using System.Collections;
using UnityEngine;
using ZalleVik;

public class NpcChatForm : Form
{
	public enum NPC_CHAT_TYPE
	{
		NONE,
		NPC_CHAT_LITTLE,
		NPC_CHAT_DAILOG,
		NPC_CHAT_CINEMATIC,
	}

	private NPC_CHAT_TYPE m_npcChatType;

	/// <summary>
	/// Invoked from CloseForm with the NPC GUID, the quest id and the chat menu id of the
	/// conversation that just ended.
	/// </summary>
	public delegate void OnFinished(ulong npcGuid, uint questId, uint chatMenuId);

	OnFinished _Finished;

	public GameObject bigFormObj;
	public GameObject littleFormObj;

	public UILabel[] leftName;
	public UILabel[] rightName;
	public UILabel[] leftDailog;
	public UILabel[] rightDailog;

	public UITexture leftNpcModel;
	public UITexture rightPlayerModel;

	public GameObject gbNextBtn;

	private GameObject npcModelObj;
	private CharacterModel playerModel;

	private NpcPrototype npcProto;

	private NpcController npcController;

	private uint m_chatId;
	private uint m_npcId;
	private uint m_questId;
	private QuestPrototype m_questPro;
	private uint m_nextId;

	/// <summary>
	/// Flattened lines of the current ChatMenu, two slots per NPC_LINE_NUM; BuildChatMenu fills
	/// them in order, and the first entry with an empty str marks the end of the conversation.
	/// </summary>
	private ChatMenuInfo[] m_chatMenu = new ChatMenuInfo[(int)ChatMenu.NPC_LINE_NUM * 2];

	private string m_npctexturePath = string.Empty;

	/// <summary>
	/// Which side speaks in a big dialog; the texture load callbacks read it because they may
	/// finish after ShowNpc or ShowPlayer ran, so the portraits still follow the current speaker.
	/// </summary>
	private bool isShowNpcModel;
	/// <summary>
	/// Set once the NPC portrait has loaded, so ShowNpc shows the left texture only when it has an
	/// image.
	/// </summary>
	private bool isLoadFinishedNpc;

	#region AutoNext
	/// <summary>
	/// Server time at which the current line started; any value not above zero stops the
	/// auto-advance in Update. totalTime is the delay in GameServerTime units.
	/// </summary>
	private int startTime = -1;
	private int totalTime = 6;

	public UILabel timeLabel1;
	public UILabel timeLabel2;



	#endregion

	/// <summary>
	/// When false, OnReset skips the NPC sound; OnOpen and OnClose set it back to true.
	/// </summary>
	bool m_bSound;

	/// <summary>
	/// Plays the NPC's sound only for chats without a quest (m_questId 0), and not again while that
	/// clip is still playing; the do/while(false) lets each failed lookup break out.
	/// </summary>
	void Sound(uint npcid)
	{
		if (m_questId != 0)
			return;

		NpcPrototype npcProto;
		do
		{
			if (!NpcPrototype.mTemplateList.TryGetValue(npcid, out npcProto))
				break;

			if (npcProto == null)
				break;
			if (npcProto.sound != string.Empty && AudioController.IsPlaying(npcProto.sound) != true)
			{
				AudioController.Play(npcProto.sound);
			}
		}
		while (false);
	}

	protected override void Update()
	{
		base.Update();
		
		// While a cinematic chat form is active, the start time keeps moving forward so the
		// countdown stays frozen.
		if (startTime > 0)
		{
			if (CinematicChatForm.mInstance != null && CinematicChatForm.mInstance.gameObject.activeSelf)
			{
				startTime = (int)Hero.MyHero.GameServerTime;
			}
		}

		// Little chats are advanced by ShowLittle instead. Example: startTime 100 and totalTime 6
		// show 2 in the labels at server time 104 and move to the next line at 106.
		if (startTime > 0 && (Hero.MyHero.GameServerTime - startTime) >= totalTime
			&& m_npcChatType != NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			OnClickNext();
		}
		else if (startTime > 0 && m_npcChatType != NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			timeLabel1.text = string.Format(DataManager.GetStringLangById(400000810), totalTime - (Hero.MyHero.GameServerTime - startTime));
			timeLabel2.text = string.Format(DataManager.GetStringLangById(400000810), totalTime - (Hero.MyHero.GameServerTime - startTime));
		}
	}

	/// <summary>
	/// Big dialogs look up the NPC's controller by GUID unless questid is 16777215; a dialog that
	/// finds one starts through BeginChatScene, anything else refreshes the form directly and may
	/// play the NPC sound. The timer starts in both cases.
	/// </summary>
	public void SetData(NPC_CHAT_TYPE chatType, uint chatId, uint npcid, uint questid, OnFinished callback, bool bSound = true)
	{
		m_bSound = bSound;

		m_npcChatType = chatType;
		m_chatId = chatId;
		m_questId = questid;
		m_npcId = npcid;
		_Finished = callback;

		if (m_npcChatType != NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			if (m_questId != 16777215u)
			{
				npcController = AppGame.Instance.GetGameObjectComponent<NpcController>
					(ObjectDef.MAKE_GUID((uint)ObjectDef.OBJECT_TYPE.TYPE_NPC, m_npcId));
			}		
		}

		if (chatType == NPC_CHAT_TYPE.NPC_CHAT_DAILOG && npcController != null)
		{
			NGUITools.SetLayer(this.gameObject, ZalleVik.FormManager.Instance.unActiveLayerMask);
			BeginChatScene();
		}
		else
		{
			NGUITools.SetLayer(this.gameObject, ZalleVik.FormManager.Instance.ActiveLayerMask);
			Dirty(true);
			Sound(m_npcId);
		}
		startTime = (int)Hero.MyHero.GameServerTime;
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_NPCCHAT;
	}

	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Returns the hero's name for id 0, otherwise the location string for the id.
	/// </summary>
	string GetNameById(uint id)
	{
		if (id == 0) return Hero.MyHero.Name;
		return DataManager.GetLocationString( id );
	}

	/// <summary>
	/// Shows the player's name and line when rightVisible is true and the NPC's otherwise, hiding
	/// the other side.
	/// </summary>
	void SetLabelVisible(bool rightVisible)
	{
		if (m_npcChatType == NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			//小对话和大对话的控件索引不同
			NGUITools.SetActive(rightName[0].gameObject, rightVisible == true);
			NGUITools.SetActive(rightDailog[0].gameObject, rightVisible == true);
			NGUITools.SetActive(leftDailog[0].gameObject, rightVisible == false);
			NGUITools.SetActive(leftName[0].gameObject, rightVisible == false);
		}
		else
		{
			NGUITools.SetActive(rightName[1].gameObject, rightVisible == true);
			NGUITools.SetActive(rightDailog[1].gameObject, rightVisible == true);
			NGUITools.SetActive(leftDailog[1].gameObject, rightVisible == false);
			NGUITools.SetActive(leftName[1].gameObject, rightVisible == false);
		}
	}

	/// <summary>
	/// Slides the little panel in from x 1000 to 65 over 1 second, holds until 4 seconds after
	/// start, slides it out to -850, then after 1 more second moves to the next line.
	/// </summary>
	IEnumerator ShowLittle()
	{
		littleFormObj.SetActive(true);
		littleFormObj.transform.localPosition = new Vector3(1000, 49, 0);
		TweenPosition.Begin( littleFormObj,1f , new Vector3(65, 49, 0) );

		yield return new WaitForSeconds(4f);

		TweenPosition.Begin(littleFormObj, 0.5f , new Vector3(-850, 49, 0));

		yield return new WaitForSeconds(1f);

		OnClickNext();
	}

	/// <summary>
	/// NONE and cinematic types keep what is on screen. For the rest this shows the matching panel,
	/// and with a non-zero chat id restarts the timer, plays the NPC sound, draws portraits for big
	/// dialogs, and rebuilds and shows the first line.
	/// </summary>
	protected override void OnReset()
	{
		base.OnReset();
		if (m_npcChatType == NPC_CHAT_TYPE.NONE)
		{
			return;
		}
		//这种情况不处理了。在外面处理了
		if (m_npcChatType == NPC_CHAT_TYPE.NPC_CHAT_CINEMATIC)
		{
			return;
		}

		
		if (m_npcChatType == NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			StartCoroutine("ShowLittle");
			bigFormObj.SetActive(false);
		}
		else
		{
			littleFormObj.SetActive(false);
			bigFormObj.SetActive(true);
		}

		if (m_chatId == 0)
			return;

		startTime = (int)Hero.MyHero.GameServerTime;

		// Also caches npcProto, which DrawAvatar reads for the NPC model id.
		if (NpcPrototype.mTemplateList.TryGetValue(m_npcId,out npcProto))
		{
			if (string.IsNullOrEmpty(npcProto.sound) == false
				&& m_bSound)
			{
				if (!AudioController.IsPlaying(npcProto.sound))
				{
					AudioController.Play(npcProto.sound);
				}
			}
		}
		if(m_npcChatType != NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
			DrawAvatar();

		NGUITools.SetActive(this.gameObject, true);

		ChatMenu chatMenu = null;
		if (ChatMenu.mTemplateList.TryGetValue(m_chatId, out chatMenu))
		{
			BuildChatMenu(chatMenu, m_npcId , ref m_chatMenu );

			m_nextId = 0;
			ShowDailog();
		}

	}

	/// <summary>
	/// Maps the hero's class to the half-body texture name loaded from Texture/npc/; unlisted
	/// classes and every CIKE variant get an empty string.
	/// </summary>
	string GetPlayerHalfTexture( PlayerClass cls )
	{
		switch( cls )
		{
		case PlayerClass.CLASS_ZHANSHI:
		{
			return "kuangzhanshi";
		}
		break;

		case PlayerClass.CLASS_LIEREN:
		{
			return "shensheshou";
		}
		break;

		case PlayerClass.CLASS_CIKE:
		{
			return string.Empty;
		}
		break;

		case PlayerClass.CLASS_FASHI:
		{
			return "mofashi";
		}
		break;


		case PlayerClass.CLASS_AZHANSHI:
		{
			return "lirenzhanjiang";
		}
		break;
		case PlayerClass.CLASS_MZHANSHI:
		{
			return "fengbaojiansheng";
		}
		break;
		case PlayerClass.CLASS_DZHANSHI:
		{
			return "shengguangqishi";
		}
		break;


		case PlayerClass.CLASS_ALIEREN:
		{
			return "chengjielieshou";
		}
		break;

		case PlayerClass.CLASS_MLIEREN:
		{
			return "conglinxueliezhe";
		}
		break;
		case PlayerClass.CLASS_DLIEREN:
		{
			return "huanyingyouxia";
		}
		break;

		case PlayerClass.CLASS_ACIKE:
		{
			return string.Empty;
		}
		break;
		case PlayerClass.CLASS_MCIKE:
		{
			return string.Empty;
		}
		break;
		case PlayerClass.CLASS_DCIKE:
		{
			return string.Empty;
		}
		break;

		case PlayerClass.CLASS_AFASHI:
		{
			return "rongyanfahuang";
		}
		break;
		case PlayerClass.CLASS_MFASHI:
		{
			return "hanbingfasheng";
		}
		break;
		case PlayerClass.CLASS_DFASHI:
		{
			return "leitingshengmodao";
		}
		break;
		}

		return string.Empty;
	}

	/// <summary>
	/// Requests both portraits asynchronously: the player's from the class texture, the NPC's from
	/// its resource path with a t_ prefix. With no model id or no resource path the NPC portrait is
	/// hidden and not requested. The NPC path is kept in m_npctexturePath so CloseForm can unload
	/// that bundle.
	/// </summary>
	void DrawAvatar()
	{
		{
			playerModel = this.rightPlayerModel.GetComponent<CharacterModel>();
			if (playerModel != null)
			{
				playerModel.enabled = false;
			}

			LoadFinishedUITexture l = new LoadFinishedUITexture();
			l._holder = this.gameObject;
			l._uiTexture = rightPlayerModel;
			l._callBack = LoadFinishedTexturePlayer;
			ResourceManager.Instance.LoadObjectBundle("Texture/npc/" + GetPlayerHalfTexture(Hero.MyHero.Class), l);
		}

		string path = string.Empty;
		if (npcProto != null && npcProto.ModelID != 0)
			path = DataManager.GetResourceDBPath(npcProto.ModelID);

		if (path == string.Empty)
		{
			NGUITools.SetActive(this.leftNpcModel.gameObject, false);
			return;
		}

		NGUITools.SetActive(this.leftNpcModel.gameObject, isShowNpcModel);
		LoadFinishedUITexture l1 = new LoadFinishedUITexture();
		l1._holder = this.gameObject;
		l1._uiTexture = leftNpcModel;
		l1._callBack = LoadFinishedTextureNpc;
		m_npctexturePath = "Texture/npc/t_" + path;
		ResourceManager.Instance.LoadObjectBundle(m_npctexturePath, l1);
	}

	public void LoadFinishedTextureNpc(UnityEngine.Object obj, LoadFinishedProcessor _params)
	{
		leftNpcModel.mainTexture = obj as Texture2D;
		NGUITools.SetActive(this.leftNpcModel.gameObject, isShowNpcModel);
		isLoadFinishedNpc = true;
	}

	public void LoadFinishedTexturePlayer(UnityEngine.Object obj, LoadFinishedProcessor _params)
	{
		rightPlayerModel.mainTexture = obj as Texture2D;
		NGUITools.SetActive(this.rightPlayerModel.gameObject, !isShowNpcModel);
	}

	/// <summary>
	/// Marks the NPC as loaded and syncs its visibility without assigning a texture.
	/// </summary>
	public void LoadFinishedNpc(UnityEngine.Object obj, LoadFinishedProcessor _params)
	{
		isLoadFinishedNpc = true;
		NGUITools.SetActive(this.leftNpcModel.gameObject, isShowNpcModel);
	}

	/// <summary>
	/// Needs npcController; SetData calls this only after the controller lookup succeeded.
	/// </summary>
	void BeginChatScene()
	{
		NGUITools.SetLayer(this.gameObject, ZalleVik.FormManager.Instance.ActiveLayerMask);
		npcController.PlayerTalkBegin();
		Dirty(true);
	}

	void EndChatScene()
	{
		if (npcController != null)
		{
			npcController.PlayerTalkEnd();
		}

		npcController = null;
		CameraController.Instance.SetCameraCtrlType(CameraCtrlType.Camera_Follow);
		this.SafeClose();
	}

	/// <summary>
	/// Writes the current line on the NPC side; in big dialogs the player portrait is hidden and
	/// the NPC portrait appears only once loaded.
	/// </summary>
	void ShowNpc()
	{
		if (m_npcChatType == NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			SetLabelVisible(false);

			leftName[0].text = DataManager.GetNpcName(m_npcId);
			leftDailog[0].text = m_chatMenu[m_nextId].str;
		}
		else
		{
			isShowNpcModel = true;
			SetLabelVisible(false);

			leftName[1].text = DataManager.GetNpcName(m_npcId);
			leftDailog[1].text = m_chatMenu[m_nextId].str;

			//npc模型变化
			NGUITools.SetActive(this.rightPlayerModel.gameObject, false);
			NGUITools.SetActive(this.leftNpcModel.gameObject, isLoadFinishedNpc);
		}
	}

	/// <summary>
	/// Writes the current line on the player side; in big dialogs only the player portrait stays
	/// visible.
	/// </summary>
	void ShowPlayer()
	{
		if (m_npcChatType == NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			SetLabelVisible(true);

			rightName[0].text = Hero.MyHero.Name;
			rightDailog[0].text = m_chatMenu[m_nextId].str;
		}
		else
		{
			SetLabelVisible(true);
			isShowNpcModel = false;
			rightName[1].text = Hero.MyHero.Name;
			rightDailog[1].text = m_chatMenu[m_nextId].str;

			NGUITools.SetActive(this.rightPlayerModel.gameObject, true);
			NGUITools.SetActive(this.leftNpcModel.gameObject, false);
		}
	}

	/// <summary>
	/// Shows m_chatMenu[m_nextId] and advances the index. Running past the array or reaching an
	/// empty entry ends the chat through OnClickSkip and stops the timer; lines with a non-zero
	/// npcId go to the NPC side, others to the player side.
	/// </summary>
	void ShowDailog()
	{

		// 说话结束,退出
		if (m_nextId >= ChatMenu.NPC_LINE_NUM * 2
			|| string.IsNullOrEmpty(m_chatMenu[m_nextId].str))
		{
			OnClickSkip();
			startTime = -1;
			return;
		}

		if (m_chatMenu[m_nextId].npcId != 0)
		{
			ShowNpc();	
		}
		else
		{
			ShowPlayer();
		}

		startTime = (int)Hero.MyHero.GameServerTime;
		m_nextId++;

		if (m_npcChatType == NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			// Stopping by name first keeps a single ShowLittle running, so each line gets a fresh
			// slide-in and hold.
			StopCoroutine("ShowLittle");
			StartCoroutine("ShowLittle");
		}
	}

	/// <summary>
	/// Waits 4 seconds, then polls once a second until this form is the topmost shown form, and
	/// then shows the next line.
	/// </summary>
	IEnumerator AutoShowLabel()
	{
		yield return new WaitForSeconds( 4f );
		while( MainUILayer.Instance.IsTopmostFormInShowByType( GetFormType() ) == false )
		{
			yield return new WaitForSeconds( 1f );
		}

		ShowDailog();
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		m_bSound = true;
	}

	/// <summary>
	/// Clears the form through CloseForm, releases the WaitingNpcChatForm coroutine lock and
	/// restores the follow camera if the NPC chat camera is still active.
	/// </summary>
	protected override void OnClose()
	{
		base.OnClose();
		CloseForm();

		AppGame.Instance._coroutineMutex.unlock(CoroutineType.WaitingNpcChatForm);

		if (CameraController.Instance.GetCameraCtrlType() == CameraCtrlType.Camera_Npc_Chat)
		{
			CameraController.Instance.SetCameraCtrlType(CameraCtrlType.Camera_Follow);
		}

		startTime = -1;
		m_bSound = true;
	}

	void CloseForm()
	{
		// The callback must run first because it needs the ids that are zeroed right after it.
		if (_Finished != null)
		{
			_Finished(ObjectDef.MAKE_GUID((uint)ObjectDef.OBJECT_TYPE.TYPE_NPC, m_npcId), m_questId, m_chatId);
		}
		
		npcController = null;

		m_npcId = 0;
		m_questId = 0;
		m_chatId = 0;
		isShowNpcModel = false;
		isLoadFinishedNpc = false;

		if (npcModelObj != null)
		{
			GameObject.DestroyImmediate(npcModelObj);
			npcModelObj = null;
		}
		ResourceManager.Instance.UnLoadObjectBundle(m_npctexturePath, true);

		if (playerModel != null)
		{
			playerModel.Close();
		}
	}

	/// <summary>
	/// Big dialogs with a controller end through EndChatScene; otherwise the form pops itself only
	/// when it is the topmost form.
	/// </summary>
	private void OnClickSkip()
	{
		if (m_npcChatType != NPC_CHAT_TYPE.NPC_CHAT_LITTLE && npcController != null)
		{
			EndChatScene();
			return;
		}

		{
			if (MainUILayer.Instance.IsTopmostFormType(this.GetFormType()) == true)
			{
				MainUILayer.Instance.PopForm();
			}
		}
	}

	private void OnClickNext()
	{
		if (m_npcChatType == NPC_CHAT_TYPE.NONE)
		{
			return;
		}
		// 点击终止定时器
		if (m_npcChatType == NPC_CHAT_TYPE.NPC_CHAT_LITTLE)
		{
			StopCoroutine("AutoShowLabel");
		}

		ShowDailog();
	}

	/// <summary>
	/// Clears every str, then appends the eight ChatMenu strings in alternating NPC and player
	/// order, skipping empty ones so filled entries stay contiguous. Example: strNpc1 "A", empty
	/// strPlayer1 and strNpc2 "B" give [0] = A and [1] = B, both tagged with npcId, and the empty
	/// [2] ends the chat.
	/// </summary>
	public static void BuildChatMenu(ChatMenu chatMenu, uint npcId, ref ChatMenuInfo[] chatMenus)
	{
		for (int i = 0; i < chatMenus.Length; i++)
		{
			chatMenus[i].str = null;
		}

		if (chatMenu == null) { return; }
		uint nIndex = 0;
		BuildChatMenu(chatMenu.strNpc1, npcId, ref nIndex, ref chatMenus);
		BuildChatMenu(chatMenu.strPlayer1, 0, ref nIndex, ref chatMenus);
		BuildChatMenu(chatMenu.strNpc2, npcId, ref nIndex, ref chatMenus);
		BuildChatMenu(chatMenu.strPlayer2, 0, ref nIndex, ref chatMenus);
		BuildChatMenu(chatMenu.strNpc3, npcId, ref nIndex, ref chatMenus);
		BuildChatMenu(chatMenu.strPlayer3, 0, ref nIndex, ref chatMenus);
		BuildChatMenu(chatMenu.strNpc4, npcId, ref nIndex, ref chatMenus);
		BuildChatMenu(chatMenu.strPlayer4, 0, ref nIndex, ref chatMenus);
	}

	/// <summary>
	/// Writes at nindex and advances it only for a non-empty string; player lines arrive with npcid
	/// 0, which ShowDailog uses to pick the side.
	/// </summary>
	public static void BuildChatMenu(string chat, uint npcid, ref uint nindex, ref ChatMenuInfo[] chatMenus)
	{
		if (string.IsNullOrEmpty(chat)) { return; }

		ChatMenuInfo menuInfo;
		menuInfo.str = chat;
		menuInfo.npcId = npcid;
		chatMenus[nindex++] = menuInfo;
	}

	/// <summary>
	/// Shows one cinematic line on the left for side 0 and on the right for any other side, with
	/// the actor's name, and closes the form after showTime seconds. The cinematic type makes
	/// OnReset leave this content alone.
	/// </summary>
	public void CinematicActorDialog(CinematicActor actor, uint strid, int side, int showTime = 2)
	{

		m_npcChatType = NPC_CHAT_TYPE.NPC_CHAT_CINEMATIC;
		littleFormObj.SetActive(false);
		bigFormObj.SetActive(true);

		string content = DataManager.GetStringLangById(strid);
		NGUITools.SetActive(this.rightName[1].gameObject, false);
		NGUITools.SetActive(this.leftDailog[1].gameObject, false);
		NGUITools.SetActive(this.rightDailog[1].gameObject, false);
		NGUITools.SetActive(this.leftName[1].gameObject, false);
		// Any typewriter effect on the dialog labels is reset before the new text is set.
		if(rightDailog[1].gameObject.GetComponent<TypewriterEffect>() != null){
			this.rightDailog[1].gameObject.GetComponent<TypewriterEffect>().OnReset (true);
		}
		if(leftDailog[1].gameObject.GetComponent<TypewriterEffect>() != null){
			this.leftDailog[1].gameObject.GetComponent<TypewriterEffect>().OnReset (true);
		}
		if(side == 0)
		{
			NGUITools.SetActive(this.leftDailog[1].gameObject, true);
			NGUITools.SetActive(this.leftName[1].gameObject, true);
			leftDailog[1].text = content;
			leftName[1].text = actor.actorName;
		}
		else
		{
			NGUITools.SetActive(this.rightDailog[1].gameObject, true);
			NGUITools.SetActive(this.rightName[1].gameObject, true);
			rightDailog[1].text = content;
			rightName[1].text = actor.actorName;
		}

		StartCoroutine(WaitCloseForm(showTime));
	}

	IEnumerator WaitCloseForm(int waitTime)
	{
		yield return new WaitForSeconds(waitTime * 1f);
		this.SafeClose();
	}
}
