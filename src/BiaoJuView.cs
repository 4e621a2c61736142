/*
 * Drives the escort launch panel: remaining free and plunder runs, escort level progress, the
 * current escort car and its cost, and counts of the GOD, FRESH and TP items. OnReset rebuilds
 * every label from the hero's escort manager, experience field and item storage, after
 * ComputeBiaoJuLevel has set the current and next level. Confirm runs a chain of checks before
 * asking the server to create the escort, and refresh asks the server for a new car. Server
 * refresh and item events mark the form dirty so the panel is rebuilt.
 */
using UnityEngine;
using ZalleVik;


public class BiaoJuView : Form
{
    public static uint BIAOJU_GOD_ITEM_ID = 10306036;
    public static uint BIAOJU_FRESH_ITEM_ID = 10306024;

    public static uint BIAOJU_TP_ITEM_ID = 10306023;

    public UIItemGrid m_carInfoGrid;
    public UILabel    m_freeTimes;
    public UILabel    m_PlundTimes;
    public UILabel    m_currTimes;
    public UILabel    m_currMoney;
    public UISlider   m_Slider;
    public UILabel    m_SliderLable;
    public UILabel    m_level;
    public UIToggle   isUseGodItem;
    public UILabel    m_godItemNum;
    public UILabel    m_tpItemNum;
    public GameObject m_tpItem;
    public UISprite   iconNeedMoneyType;
    private BiaoJuLevel curBiaoJuLevel;
    private BiaoJuLevel nextBiaoJuLevel;

    public GameObject m_rule;

    public UIItemGrid gridRefreshNeed;

    private BiaoJuItemModel model;
 
	
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        isUseGodItem.value = false;
        // The model lives inside the car grid, so it is looked up on each open and its GUID is
        // rebuilt from this form's type.
        model = m_carInfoGrid.GetComponentInChildren<BiaoJuItemModel>();
        model._objGUID = ObjectDef.MAKE_GUID((uint)GetFormType(), 0);
    }
    protected override void OnReset()
    {
        var freetimes = DataManager.GetVipBiaoJuTimesByLevel((int)Hero.MyHero.VipLevel);
        // Runs are split into the first three and any beyond; doTime plus normalTime equals times,
        // so the remaining count is 3 + freetimes - times. With 2 VIP runs and 4 done, 1 of 5
        // remains.
        var doTime = Hero.MyHero.m_biaojuMan.times > 3 ? 3 : Hero.MyHero.m_biaojuMan.times;
        var normalTime = Hero.MyHero.m_biaojuMan.times > 3 ? Hero.MyHero.m_biaojuMan.times - 3 : 0;
        m_freeTimes.text = string.Format(DataManager.GetStringLangById(510000538), 3 + freetimes - doTime - normalTime, 3 + freetimes, freetimes);
        // The plunder allowance is a fixed 3 minus attacks made.
        m_PlundTimes.text = string.Format(DataManager.GetStringLangById(510000539), 3 - Hero.MyHero.m_biaojuMan.attackTimes);
        // Must run before the progress code below, which reads curBiaoJuLevel and nextBiaoJuLevel.
        ComputeBiaoJuLevel();
        int currExp = Hero.MyHero.selfValueMaskObject.GetI32Value((int)EntityFieldsValue.CHARACTEREFV_BIAOJUEXP);
        // Progress is measured within the current level: with level thresholds of 100 and 300 and
        // 160 experience, the bar is at 0.3 and reads "60/200". At the top level there is no next
        // level and the bar is full.
        if (nextBiaoJuLevel != null)
        {
            m_Slider.value = (currExp - (int)curBiaoJuLevel.exp)*1.0f/(nextBiaoJuLevel.exp-curBiaoJuLevel.exp);
            m_SliderLable.text = string.Format("{0}/{1}", currExp - (int)curBiaoJuLevel.exp, nextBiaoJuLevel.exp - (int)curBiaoJuLevel.exp);
        }
        else
        {
            m_Slider.value = 1f;
            m_SliderLable.text = string.Format("{0}", currExp - (int)curBiaoJuLevel.exp);
        }
        m_level.text = string.Format(DataManager.GetStringLangById(510000540), (int)curBiaoJuLevel.id);
        if (Hero.MyHero.m_biaojuMan.biaoJuPrototype != null)
        {
            var list = new System.Collections.Generic.List<UIItemData>();
            var itemData = new BiaoJuItemData();
            // The grid shows a single entry for the current prototype id.
            itemData.m_biaoJuId = Hero.MyHero.m_biaojuMan.biaoJuPrototype.id;
            list.Add(itemData);
            m_carInfoGrid.DataProvider = list;
            var proType = Hero.MyHero.m_biaojuMan.biaoJuPrototype;
            if (proType != null)
            {
                m_currTimes.text = string.Format(DataManager.GetStringLangById(510000541), proType.times);
                m_currMoney.text = proType.bMoney.ToString();
                // Sets the cost icon from the prototype's currency type.
                DataManager.GetIconPathByMoneyType(iconNeedMoneyType, (CurrencyType)proType.bMoneyType, true);
            }
        }
        else
        {
            m_currMoney.text = "0";
            m_currTimes.text = string.Format(DataManager.GetStringLangById(510000541), 0);
        }
        // Shows the owned count against a required 1, such as "name: 0/1".
        m_godItemNum.text = string.Format("{0}: {1}/1", DataManager.GetItemName(BIAOJU_GOD_ITEM_ID), Hero.MyHero.GetItemStorage().GetItemCount(BIAOJU_GOD_ITEM_ID));
        var gameData = Item.CreateGameItemData(BIAOJU_FRESH_ITEM_ID, 1);
        // The refresh cost entry is flagged as consumed and shows one refresh item.
        gameData.bConsume = true;
        var refreshNeedList = new System.Collections.Generic.List<UIItemData>();
        refreshNeedList.Add(gameData);
        gridRefreshNeed.DataProvider = refreshNeedList;
        // The item slot appears only once three runs have been used, matching OnClickConfirm,
        // which requires that item only from the fourth run on.
        if (Hero.MyHero.m_biaojuMan.times < 3)
        {
            NGUITools.SetActive(m_tpItem, false);
        }
        else
        {
            NGUITools.SetActive(m_tpItem, true);
            m_tpItemNum.text = string.Format("{0}/1", Hero.MyHero.GetItemStorage().GetItemCount(BIAOJU_TP_ITEM_ID));
            DataManager.GetItemIconPath(BIAOJU_TP_ITEM_ID, m_tpItem.GetComponentInChildren<UISprite>());
        }
    }
    protected override void OnClose()
    {
        base.OnClose();
        if (model != null) model.UnInit();
    }
    void OnClickClose()
    {
        Form.SafeClose(this);
    }

    /// <summary>
    /// Checks run in order and the first failure stops: already escorting, state 2, GOD toggle
    /// without the item, run cap or missing TP item after three runs, no prototype, too little
    /// money, then a prototype above the level's accept limit. Only if all pass is the create
    /// request sent with the toggle value.
    /// </summary>
    void OnClickConfirm()
    {
        if (Hero.MyHero.m_biaojuMan.YunBiaoIng == true)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000543), true);
            return;
        }
        if (Hero.MyHero.m_biaojuMan.biaoJuState == 2)
        {
            // State 2 offers to walk to the prototype's target NPC instead of starting a new run.
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(510000544), DataManager.GetCommandName(CommandName.eOK), new Response(OnNavToBiaoJuResultNpc),
                DataManager.GetCommandName(CommandName.eCancel), null);
            return;
        }
        // Lacking the item blocks only when the toggle asks to use it.
        if (Hero.MyHero.GetItemStorage().GetItemCount(BIAOJU_GOD_ITEM_ID) < 1)
        {
            if (isUseGodItem.value == true)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000545), DataManager.GetItemName(BIAOJU_GOD_ITEM_ID)), true);
                return;
            }
           
        }
        if (Hero.MyHero.m_biaojuMan.times >= 3)
        {
            // The cap is 3 plus the VIP extra for the hero's level; with an extra of 2, the
            // attempt made with 5 runs done is refused.
            if (Hero.MyHero.m_biaojuMan.times >= DataManager.GetVipBiaoJuTimesByLevel((int)Hero.MyHero.VipLevel) + 3)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000546), true);
                return;
            }

            if (Hero.MyHero.GetItemStorage().GetItemCount(BIAOJU_TP_ITEM_ID) < 1)
            {
                // Without the item, the item guide form opens for it instead of sending.
                ItemGuideView itemGuideView = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
                itemGuideView.Show(BIAOJU_TP_ITEM_ID);
                return;
            }
        }
        var proType = Hero.MyHero.m_biaojuMan.biaoJuPrototype;
        if (proType == null)
        {
            return;
        }
        if (Hero.MyHero.GetMoney(proType.bMoneyType) < proType.bMoney)
        {
            var buyForm = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
            // The buy form is asked for the exact shortfall: cost 500 with 320 held requests 180.
            buyForm.Show(1, 8, (uint)(proType.bMoney - Hero.MyHero.GetMoney(proType.bMoneyType)));
            return;
        }
        if (curBiaoJuLevel != null)
        {
            // An escort whose times exceed the current level's limit needs confirmation; its OK
            // goes to ClickUseGod, which still sends the create request.
            if (proType.times > curBiaoJuLevel.maxacceptlevel)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(97100641),  DataManager.GetCommandName(CommandName.eOK),
                new Response(ClickUseGod), DataManager.GetCommandName(CommandName.eCancel), null);
                return;
            }
        }
        Hero.MyHero.GameServerSession.m_BiaoJuHandler.SendCreateBiaoJu(isUseGodItem.value);
    }

    void OnClickUseWudi()
    {

    }
    void OnClickRefresh()
    {
        // Without a refresh item the guide form opens; otherwise the server is asked for a new
        // car.
        if (Hero.MyHero.GetItemStorage().GetItemCount(BIAOJU_FRESH_ITEM_ID) < 1)
        {
            ItemGuideView itemGuideView = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
            itemGuideView.Show(BIAOJU_FRESH_ITEM_ID);
        }
        else
        {
            Hero.MyHero.GameServerSession.m_BiaoJuHandler.SendRefreshBiaoJu();
        }     
    }

    void OnNavToBiaoJuResultNpc(MessageBox messageBox)
    {
        // Walks to the target NPC when a prototype is loaded, and closes the panel either way.
        if (Hero.MyHero.m_biaojuMan.biaoJuPrototype != null)
            Hero.MyHero.AutoWayToNpc(Hero.MyHero.m_biaojuMan.biaoJuPrototype._targetNpcId);
        this.SafeClose();
    }
    void OnClickRule()
    {
        m_rule.SetActive(true);
    }
    void OnClickCloseRule()
    {
        m_rule.SetActive(false);
    }
    void ClickUseGod(MessageBox box)
    {
        // Requires at least 2 bound gold; holding 1, the buy form asks for the missing 1 and
        // nothing is sent.
        if (Hero.MyHero.GetMoney((uint)CurrencyType.eBindGold) < 2)
        {
            var buyForm = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
            buyForm.Show(3, 8, (uint)(2 - Hero.MyHero.GetMoney((uint)CurrencyType.eBindGold)));
            return;
        }
        Hero.MyHero.GameServerSession.m_BiaoJuHandler.SendCreateBiaoJu(isUseGodItem.value);
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        if (args.Type == MPETypes.BIAOJU_REFRESH)
        {
            // A non-zero id replaces the manager's shared prototype, which both this panel and the
            // tooltip read; zero keeps the old one but still marks the form dirty.
            var id = (uint)args.Params[0];
            if (id != 0)
            {
                BiaoJuProtoType.mTemplateList.TryGetValue((uint)id, out Hero.MyHero.m_biaojuMan.biaoJuPrototype);
            }
            Dirty(true);
        }
        else if (args.Type == MPETypes.BIAOJU_LOG)
        {
            var log = (string)args.Params[0];
        }
        // Any change to item storage marks the form dirty so the item counts are rebuilt.
        if (args.Type == MPETypes.ITEM_ADD ||
                args.Type == MPETypes.ITEM_REMOVE ||
                args.Type == MPETypes.ITEMSTORAGE_UPGRADE ||
                args.Type == MPETypes.ITEMSTORAGE_SWAP ||
                args.Type == MPETypes.ITEMSTORAGE_LOAD ||
                args.Type == MPETypes.ITEM_CHANGE_COUNT)
        {
            Dirty(true);
        }
    }
    /// <summary>
    /// Walks the level table in its enumeration order and assumes the thresholds rise. The last
    /// level not above the current experience becomes current and the first level above it becomes
    /// next. At the top level, next is null.
    /// </summary>
    void ComputeBiaoJuLevel()
    {
        int currExp = Hero.MyHero.selfValueMaskObject.GetI32Value((int)EntityFieldsValue.CHARACTEREFV_BIAOJUEXP);
        nextBiaoJuLevel = null;
        foreach (System.Collections.Generic.KeyValuePair<uint, BiaoJuLevel> pair in BiaoJuLevel.mTemplateList)
        {
            if (pair.Value.exp <= currExp)
            {
                curBiaoJuLevel = pair.Value;
            }
            else
            {
                nextBiaoJuLevel = pair.Value;
                break;
            }
        }
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BIAOJU;
    }


}
