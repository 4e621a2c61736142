/*
 * Drives the first-charge gift form. It shows a wing model picked for the hero's class, a
 * scrolling list of players who claimed the gift and their count, the class's reward items, and
 * one button whose action follows the claim state. OnOpen draws the model, asks the server for
 * payer info, fills the reward grid and sets the button. Later FIRST_PAY_INFO and PAY_REWARD_STATE
 * events refresh the list and the button. A button click reads rewardState and benefitInfo, which
 * RefreshRewardState and RefreshRewardData set, so both must run first.
 */
using static Hero;
using ZalleVik;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好礼2界面
/// </summary>
public class FirstChargeForm : TableForm
{

    public UIScrollView playerChargeScroll;
    public UIItemGrid playerChargeGrid;
    public UILabel playerChargeNum;

    public UIItemGrid firstChargeReward;
    public UISprite btnSpr;
    public GameObject btnSFX;
    public UILabel btnLbl;
    private int rewardState; //0 前往充值  1 领取奖励 2已领取
    /// <summary>
    /// Set by RefreshRewardData to the matching type-5 benefit template. It stays null until then,
    /// and the claim path returns early on null.
    /// </summary>
    BenefitDef.BenefitDefInfo benefitInfo;

    public UITexture rewardModel;
    public GameObject rewardModelSFX;
    private GameObject rewardGo;

    /// <summary>
    /// Holds a model id and the local position, scale and rotation that LoadFinished applies to the
    /// displayed model's node.
    /// </summary>
    private class WingDisplayDef
    {
        public uint modelId;
        public Vector3 localPosition;
        public Vector3 localScale;
        public Vector3 localRotation;

        public WingDisplayDef()
        {
            modelId = 0;
            localPosition = Vector3.zero;
            localScale = Vector3.zero;
            localRotation = Vector3.zero;
        }
    }

    /// <summary>
    /// Keys are matched against the hero's Class with a bitwise AND in DrawRewardModel. A key can
    /// therefore match more than one class value, and the first key met during enumeration wins.
    /// </summary>
    private Dictionary<uint, WingDisplayDef> wingDisplayMap = new Dictionary<uint, WingDisplayDef>();
    /// <summary>
    /// Null until DrawRewardModel finds a matching key. OnClose clears it so the next open chooses
    /// again.
    /// </summary>
    private WingDisplayDef currentWingDisplay;

    protected override void Awake()
    {
        base.Awake();

        // Dictionary.Add throws on a repeated key, so the three keys must stay distinct.
        uint warriorId = 113;
        WingDisplayDef warriorDisplay = new WingDisplayDef();
        warriorDisplay.modelId = 11057;
        warriorDisplay.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
        warriorDisplay.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        warriorDisplay.localRotation = new Vector3(0.0f, 49.3f, 0.0f);
        wingDisplayMap.Add(warriorId, warriorDisplay);

        uint mageId = 898;
        WingDisplayDef mageDisplay = new WingDisplayDef();
        mageDisplay.modelId = 11060;
        mageDisplay.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        mageDisplay.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        mageDisplay.localRotation = new Vector3(0.0f, 60.0f, 0.0f);
        wingDisplayMap.Add(mageId, mageDisplay);

        uint huntId = 57352;
        WingDisplayDef huntDisplay = new WingDisplayDef();
        huntDisplay.modelId = 11063;
        huntDisplay.localPosition = new Vector3(0.0f, 1.4f, 0.0f);
        huntDisplay.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        huntDisplay.localRotation = new Vector3(0.0f, 42.5f, 0.0f);
        wingDisplayMap.Add(huntId, huntDisplay);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FIRSTCHARGEFORM;
    }

    /// <summary>
    /// Reopening only redraws the model; it does not re-request data or refresh the button.
    /// </summary>
    public override bool ReOpen()
    {
        DrawRewardModel();
        return true;
    }

    /// <summary>
    /// Load callback passed to FormManager.DrawModel. It shows the render texture that
    /// DrawRewardModel hid, parents the effect under the loaded body on EffectLayer, places the
    /// camera and applies currentWingDisplay's transform.
    /// </summary>
    void LoadFinished(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        GameObject bodyGo = (GameObject)obj;

        if (bodyGo != null)
        {
            if (rewardModel != null && rewardModel.gameObject != null)
            {
                rewardModel.gameObject.SetActive(true);
            }
            GameObject go1 = NGUITools.AddChild(bodyGo, rewardModelSFX);
            NGUITools.SetLayer(go1, LayerMask.NameToLayer("EffectLayer"));

            // Expects the camera somewhere under the body's grandparent; with no camera the
            // transform step is skipped.
            Camera camera = bodyGo.transform.parent.parent.GetComponentInChildren<Camera>();
            if (camera != null)
            {
                camera.transform.localPosition = new Vector3(8.799f, 4.382f, 7.516f);
                camera.transform.localEulerAngles = new Vector3(12.6f, -130.4f, 0.0f);

                // Needs the camera's parent to have a first child nested three levels deep,
                // because GetChild throws on a missing index before the null check is reached.
                Transform dTransform = camera.transform.parent.GetChild(0).GetChild(0).GetChild(0);
                if(dTransform != null)
                {
                    // Relies on currentWingDisplay being set, which DrawRewardModel ensures before
                    // it starts any load.
                    dTransform.localPosition = currentWingDisplay.localPosition;
                    dTransform.localScale = currentWingDisplay.localScale;
                    dTransform.localEulerAngles = currentWingDisplay.localRotation;
                }

            }

        }
    }

    /// <summary>
    /// Picks the display entry, destroys any earlier model, hides the texture until loading
    /// finishes, starts the load and plays an idle clip.
    /// </summary>
    private void DrawRewardModel()
    {
        foreach (var entry in wingDisplayMap)
        {
            uint warriorId = entry.Key;
            // For example, a Class value of 1 gives 113 & 1 = 1, so the entry keyed 113 is taken;
            // 898 & 1 and 57352 & 1 are both 0. With no match, currentWingDisplay keeps its prior
            // value.
            if ((warriorId & (uint)Hero.MyHero.Class) != 0)
            {
                currentWingDisplay = wingDisplayMap[warriorId];
                break;
            }
        }

        // Nothing matched this class and nothing was kept from before, so no model is drawn.
        if(currentWingDisplay == null)
        {
            return;
        }

        if (rewardGo != null)
        {
            // Removes the earlier model so a ReOpen does not leave two models under the texture.
            UnityEngine.Object.DestroyImmediate(rewardGo);
            rewardGo = null;
        }

        rewardModel.gameObject.SetActive(false);

        // The asset path joins the bundle directory and the resource path, both looked up by the
        // same model id.
        string rewardPath = ResourcePath.GetBundleDirById(currentWingDisplay.modelId) + DataManager.GetResourceDBPath(currentWingDisplay.modelId);
        rewardGo = FormManager.DrawModel(this, rewardModel, rewardPath, LoadFinished, -1);
        if (rewardGo != null)
        {
            NGUITools.SetLayer(rewardGo, LayerMask.NameToLayer("EffectLayer"));
            // Plays idle on the first Animation that has that clip, stopping its other clips;
            // later components are left alone.
            Animation[] anis = rewardGo.GetComponentsInChildren<Animation>();
            for (int i = 0; i < anis.Length; i++)
            {
                if (anis[i].GetClip("idle") != null)
                {
                    anis[i].Play("idle", PlayMode.StopAll);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The request sent here is answered asynchronously; its FIRST_PAY_INFO event fills the player
    /// list through RefreshData.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
		
		DrawRewardModel();
        // 请求玩家充值信息
        MyHero.GameServerSession.m_BenefitHandler.SendGetFirstPayPlayerInfo();
        // 刷新奖励列表
        RefreshRewardData();
        // 刷新首冲礼包按钮的状态（已领取，领取奖励，前往充值）
        RefreshRewardState();
    }

    /// <summary>
    /// Walks the hero's first-charge benefits whose template need_class shares a bit with the
    /// hero's value at field 16. Not yet payable and unclaimed gives state 0, claimable gives 1,
    /// and claimed gives 2 and stops the loop. A later entry can overwrite an earlier 0 or 1, and
    /// with no match the button keeps its last look.
    /// </summary>
    private void RefreshRewardState()
    {
        foreach (var p in MyHero.m_firstChargeBenefits)
        {
            // The indexer throws if a benefit id is missing from the template list.
            BenefitDef.BenefitDefInfo info = BenefitDef.BenefitDefInfo.mTemplateList[p.Value.Id];
            if (info.need_class != 0 && (((long)(info.need_class) & MyHero.GetI32Value(16u)) != 0))
            {
                if (!p.Value.CanGet && !p.Value.hadGet)
                {
                    rewardState = 0;
                    btnSpr.spriteName = "AnNiu_1";
                    btnLbl.text = DataManager.GetStringLangById(510000825);
                    btnSFX.SetActive(true);
                }

                if (p.Value.hadGet)
                {
                    rewardState = 2;
                    btnSpr.spriteName = "AnNiu_2";
                    btnLbl.text = DataManager.GetStringLangById(510000826);
                    btnSFX.SetActive(false);
                    break;
                }
                else
                {
                    if (p.Value.CanGet )
                    {
                        rewardState = 1;
                        btnSpr.spriteName = "AnNiu_1";
                        btnLbl.text = DataManager.GetStringLangById(510000827);
                        btnSFX.SetActive(true);
                    }
                }
            }
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is hidden are dropped.
        if (!this.gameObject.activeSelf) return;
        if (args.Type == MPETypes.FIRST_PAY_INFO)
        {
            RefreshData();
        }

        if (args.Type == MPETypes.PAY_REWARD_STATE)
        {
            RefreshRewardState();
        }

    }

    private void RefreshData()
    {
        // 刷新充值玩家名字
        playerChargeGrid.DataProvider = MyHero.GameServerSession.m_BenefitHandler.firstPayPlayerNames;

        // 刷新标题（已有X名玩家成功领取了此礼包）
        playerChargeNum.text = string.Format(DataManager.GetStringLangById(510000828), MyHero.GameServerSession.m_BenefitHandler.firstPayPlayerNum);

        // Recomputes the scroll bounds first. If the names at least fill the view height, the list
        // jumps to the end of its vertical range; shorter lists stay where they are.
        playerChargeScroll.CalculateEnable();
        if (playerChargeScroll.bounds.size.y >= playerChargeScroll.panel.GetViewSize().y)
        {
            playerChargeScroll.SetDragAmount(0, 1, false);
        }
    }

    /// <summary>
    /// Every type-5 template whose need_class shares a bit with Class overwrites benefitInfo and
    /// the grid, so the last match in enumeration wins.
    /// </summary>
    private void RefreshRewardData()
    {
        foreach (var i in BenefitDef.BenefitDefInfo.mTemplateList)
        {
            if (i.Value.type == 5 && (i.Value.need_class & (uint)Hero.MyHero.Class) != 0)
            {
                benefitInfo = i.Value;
                // 刷新充值礼包
                firstChargeReward.DataProvider = DataManager.GetItemBoxItems(i.Value.itemboxid, 1);
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();

		// Destroys the model so it does not outlive the form; the next open rebuilds it.
		if (rewardGo != null)
		{
			UnityEngine.Object.DestroyImmediate(rewardGo);
			rewardGo = null;
		}
		
		currentWingDisplay = null;
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    //领取奖励
    void OnClickGetReward()
    {
        // rewardState is whatever RefreshRewardState last set; it is 0 before any matching benefit
        // is seen.
        switch (rewardState)
        {
            //前往充值界面
            case 0:
                // Opens the pay form and switches it to its pay toggle.
                NewPayForm pW = (NewPayForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_PAY);
                pW.OnClickPayTog();
                break;
            //领取
            case 1:

                if (benefitInfo == null) { return; }
                ItemBoxDef itemBoxInfo;
                if (!ItemBoxDef.mTemplateList.TryGetValue(benefitInfo.itemboxid, out itemBoxInfo))
                { return; }

                // Counts one bag slot per box entry with a non-zero item id and count. For
                // example, itemid {a, b, 0} with itemnum {1, 5, 3} needs 2 slots. itemnum must be
                // at least as long as itemid.
                int neededSlots = 0;
                for (int i = 0; i < itemBoxInfo.itemid.Length; i++)
                {
                    if (itemBoxInfo.itemid[i] != 0 && itemBoxInfo.itemnum[i] != 0)
                    {
                        neededSlots++;
                    }
                }

                // With too few free slots, a message box appears and no claim request is sent.
                if (Hero.MyHero.GetItemStorage().GetFreeBagNum() < neededSlots)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98316113), true);
                    return;
                }

                // 发送领取奖励协议
                MyHero.GameServerSession.m_BenefitHandler.SendGetBenefit(benefitInfo.id);
                break;
            //已领取
            case 2:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000829), true);
                break;
        }
    }

    //点击关闭按钮
    void OnClickClose()
    {
        // The button handler closes the form through Form.SafeClose, which OnClose follows.
        Form.SafeClose(this);
    }
}
