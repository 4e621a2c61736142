/*
 * Runs the character-creation form. The player picks a class in classSelectGrid, which fills
 * classGrid with that base class and up to three subclasses. Picking an entry in classGrid loads
 * and caches its 3D model, swaps the scene backgrounds and effects, and lists its starter spells
 * in talentSpellGrid, where a click plays the spell through a coroutine that locks the grids until
 * it ends. The class is held in two fields that differ only by case: the int m_CurPlayerclass is
 * sent to the server, and the enum m_CurPlayerClass picks the model on show. OnOpen fills the
 * effect lookup that ShowScene indexes, so it must run before a class is picked, and OnClickCreate
 * checks the name's characters and weighted length before sending the create request once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;


public class RoleCreatorView : AnimationForm
{
    public UISprite curClassSpr_big;
    public UIInput AccountName;
    public UILabel className;
    public UILabel classDesc;
    public List<GameObject> listClassAttr;
    /// <summary>
    /// Fancy-name pools filled in Awake from RandomName templates: type 3 goes to mLastNames, 1 to
    /// mLastNamesFemale, 4 to mMaleFirstNames and 2 to mFemaleFirstNames, and GetName draws from
    /// these four.
    /// </summary>
    List<string> mLastNames;
    List<string> mLastNamesFemale;
    List<string> mMaleFirstNames;
    List<string> mFemaleFirstNames;

    /// <summary>
    /// Plain-name pools filled from template types 5, 6 and 7; GetNormalName takes a whole name
    /// from the male or the female list alone.
    /// </summary>
    List<string> normal_male_lastNames;
    List<string> normal_female_lastNames;
    List<string> normal_firstNames;

    /// <summary>
    /// Chooses the generator OnClickRandom uses: true for GetName's two-part names, false for
    /// GetNormalName.
    /// </summary>
    public bool isFireName;
    public UIItemGrid changeClassGrid;
    public UIItemGrid classSelectGrid;
    /// <summary>
    /// Anchor found by name in Awake; models are loaded under it, and the shadow light camera is
    /// aimed at it every frame.
    /// </summary>
    private GameObject m_posC;

    public GameObject gbdown;
    public UILabel calssName;
    public UILabel calssDesc;

    public UIItemGrid talentSpellGrid;
    public UIItemGrid classGrid;
    public UIItemGrid baseGrid;

    /// <summary>
    /// Last slot picked in classGrid; cleared whenever classGrid's data is rebuilt or the form
    /// closes.
    /// </summary>
    [HideInInspector]
    UIItemSlot oldSelect = null;

    UIItemSlot oldSelectSpell = null;
    UIItemSlot notPlayCameraAnimSpellSlot = null;
    public bool notPlayThisTime = false;

    /// <summary>
    /// Fill values come from the class's damage, distance and survival stats divided by 10000 and
    /// clamped to 0..1.
    /// </summary>
    public UISlider attrHurt;
    public UISlider attrDistance;
    public UISlider attrLive;

    public GameObject gbClose;
    public GameObject gbBottom;
    public GameObject gbRight;
    TouchInput m_touchInput;

    /// <summary>
    /// Taken from the main camera on open; when null, spell previews skip the camera moves and do
    /// not lock the grids.
    /// </summary>
    [HideInInspector]
    public Animation m_animation = null;

    /// <summary>
    /// Class id sent with the create request. 1024 marks that no choice has been made yet: OnOpen
    /// turns it into 1, and OnClickGoback puts it back.
    /// </summary>
    public int m_CurPlayerclass = 1024;
    /// <summary>
    /// Class whose model is on show, set from classGrid picks; GetPlayerObject and ShowScene read
    /// this field, not the int one above.
    /// </summary>
    [HideInInspector]
    public PlayerClass m_CurPlayerClass = PlayerClass.CLASS_ZHANSHI;

    /// <summary>
    /// Loaded hero models keyed by UnityHelper.EnumFlagToIndex of the class; they are hidden rather
    /// than destroyed on a switch, and destroyed through ObjectPool on close.
    /// </summary>
    Dictionary<int, GameObject> m_cacheGO = new Dictionary<int, GameObject>();

    public HeroCreateInfo heroCreateInfo = null;
    private static RoleCreatorView mInstance;
    private ulong createGameGuid = 0;

    const int CHANGE_CLASS_LEVEL_LIMIT = 30;

    /// <summary>
    /// 更改职业界面
    /// </summary>
    public UISprite curClassSpr;
    public UILabel curClassLbl;
    /// <summary>
    /// Class picked in either grid; OnSelectClassChange compares a new pick against it to decide
    /// whether to call MoveIn.
    /// </summary>
    public HeroCreateInfo changedClass;
    public UISprite subClassSpr;

    public UILabel lblSpellName;
    public UILabel lblSpellDes;

    /// <summary>
    /// Class last picked in classGrid; ResetSkill plays this class's animation, whatever class it
    /// is passed.
    /// </summary>
    public HeroCreateInfo tempClass;
    public UISprite heroSprite;
    /// <summary>
    /// Lets OnClickCreate send its request only once; OnReset sets it back to true.
    /// </summary>
    public bool isFirstClickCreate = true;

    /// <summary>
    /// Effect restarted on each classGrid pick by being toggled off and on.
    /// </summary>
    [HideInInspector]
    public GameObject sfx_58147_jsm;

    public static RoleCreatorView Instance
    {
        get
        {
            return RoleCreatorView.mInstance;
        }
    }

    public GameObject gbLeftContent;
    public GameObject gbrightContent;
    public override FormType GetFormType(){
        return FormType.FORM_TYPE_CREATECHARATER;
    }

    protected override void Awake()
    {
        base.Awake();
        Start();
        string posGOName = "characterPos";
        m_posC = GameObject.Find(posGOName);

        changeClassGrid._OnSelect += OnSelectChangeClassChange;
        classSelectGrid.AutoSelect = true;
        classSelectGrid._OnSelect += OnSelectClassChange;

        talentSpellGrid._OnSelect += OnSelectChangeSpell;
        classGrid._OnSelect += OnSelectChange;
        // Instance stays null until the first Awake reaches this line; OnSelectClassChange falls
        // back to the hero's own class in that case.
        mInstance = this;

        mLastNames = new List<string>();
        mLastNamesFemale = new List<string>();
        mMaleFirstNames = new List<string>();
        mFemaleFirstNames = new List<string>();

        normal_male_lastNames = new List<string>();
        normal_female_lastNames = new List<string>();
        normal_firstNames = new List<string>();

        m_touchInput = new TouchInput();
        m_touchInput.Init();
        // Sorts each RandomName template into a pool by its type and ignores types outside 1 to 7,
        // so a pool stays empty if the table has none of its type.
        foreach (var item in RandomName.mTemplateList)
        {
            if(item.Value.type == 4)
            {
                mMaleFirstNames.Add(item.Value.text);
            }
            else if(item.Value.type == 2)
            {
                mFemaleFirstNames.Add(item.Value.text);
            }
            else if(item.Value.type == 3)
            {
                mLastNames.Add(item.Value.text);
            }
            else if(item.Value.type == 1)
            {
                mLastNamesFemale.Add(item.Value.text);
            }    
            else if(item.Value.type == 5)
            {
                normal_male_lastNames.Add(item.Value.text);
            }
            else if(item.Value.type == 6)
            {
                normal_female_lastNames.Add(item.Value.text);
            }
            else if(item.Value.type == 7)
            {
                normal_firstNames.Add(item.Value.text);
            }       
        }
    }

    /// <summary>
    /// Any non-null pick in changeClassGrid makes every RoleCreateChangeClassSlot under it refresh
    /// its selected sprite, not only the slot that was picked.
    /// </summary>
    void OnSelectChangeClassChange(UIItemSlot select)
    {
        if(select == null)
        {
            return;
        }
        RoleCreateChangeClassSlot[] slots = changeClassGrid.GetComponentsInChildren<RoleCreateChangeClassSlot>();
        for(int i = 0; i < slots.Length; i++)
        {
            slots[i].SwitchSlectSprite();
        }
    }

    /// <summary>
    /// Handler for classSelectGrid: stores the picked class, fills the text and stat bars, then
    /// rebuilds classGrid with this base class followed by its subclasses and sets the big class
    /// art.
    /// </summary>
    void OnSelectClassChange(UIItemSlot select)
    {
        if (select == null)
        {
            return;
        }
        heroCreateInfo = select.GetItemData<HeroCreateInfo>();
        if (heroCreateInfo == null)
            return;
        // m_showMoveIn ends true only when the pick differs from changedClass.
        m_showMoveIn = false;
        if( changedClass != select.GetItemData<HeroCreateInfo>())
        {
            changedClass = select.GetItemData<HeroCreateInfo>();
            MoveIn();      
            m_showMoveIn = true;
        }
        m_CurPlayerclass = (int)heroCreateInfo.index;
        MPEventManager.Instance.AddNewEvent(MPETypes.ROLE_CREATE_SELECT);
        className.text = heroCreateInfo.name;
        classDesc.text = DataManager.GetStringLangById(heroCreateInfo.des);
        // For example, damage 7500 gives 0.75; anything above 10000 shows a full bar and a
        // negative value an empty one.
        attrHurt.value = Mathf.Clamp01((float)heroCreateInfo.damage / 10000.0f);
        attrDistance.value = Mathf.Clamp01((float)heroCreateInfo.distance / 10000.0f);
        attrLive.value = Mathf.Clamp01((float)heroCreateInfo.survival / 10000.0f);

        UISlider maxSlider;
        // Picks the bar to highlight: attrHurt when hurt > distance > live, attrDistance when
        // distance > hurt > live, otherwise attrLive. For example, 0.8, 0.5 and 0.3 pick attrHurt.
        // All bars get "boss1" first, so the old highlight is cleared before "b8" goes on the new
        // one.
        if(attrHurt.value > attrDistance.value && attrDistance.value > attrLive.value)
        {
            maxSlider = attrHurt;
        }
        else if(attrDistance.value > attrHurt.value && attrHurt.value > attrLive.value)
        {
            maxSlider = attrDistance;
        }
        else
        {
            maxSlider = attrLive;
        }

        attrHurt.foregroundWidget.gameObject.GetComponent<UISprite>().spriteName = "boss1";
        attrDistance.foregroundWidget.gameObject.GetComponent<UISprite>().spriteName = "boss1";
        attrLive.foregroundWidget.gameObject.GetComponent<UISprite>().spriteName = "boss1";
        maxSlider.foregroundWidget.gameObject.GetComponent<UISprite>().spriteName = "b8";

        uint baseClassId = 0;
        // Instance is this form once Awake has run, so the base id normally comes from the pick
        // just made; the hero's class is used only when there is no instance.
        if(Instance == null)
        {
            baseClassId = (uint)Hero.MyHero.Class;
        }
        else
        {
            baseClassId = Instance.heroCreateInfo.index;
        }
        
        changedClass = null;
        // `<<` binds looser than `*` and `+`, so the shift is the integer part of log2(base) * 3 +
        // 4. Base 1 gives 16, base 2 gives 128 and base 8 gives 8192. The loop then tries that id
        // and the next two doublings, for example 128, 256 and 512, which match subclass keys in
        // backgroundSfx.
        uint firstClassId = 0x01u << (int)(Mathf.Log(baseClassId) / Mathf.Log(2)) * 3 + 1 + 3;
        List<UIItemData> changeClassList = new List<UIItemData>();
       
        HeroCreateInfo first = null;
        // The base class goes first, so classGrid shows it ahead of its subclasses; ids missing
        // from the template table are skipped.
        if (HeroCreateInfo.mTemplateList.TryGetValue(baseClassId, out first))
        {
            changeClassList.Add(first);
        }

        for (uint classId = firstClassId ; classId < firstClassId << 3 ; classId <<= 1)
        {
            HeroCreateInfo item;
            if(HeroCreateInfo.mTemplateList.TryGetValue(classId, out item))
            {
                changeClassList.Add(item);
            }
        }
        classGrid.DataProvider = changeClassList;
        oldSelect = null;
        if (heroCreateInfo != null)
        {
            // changedClass ends as the picked class, so picking the same entry again skips MoveIn.
            changedClass = heroCreateInfo;
            if (changedClass == null)
            {
                Dirty(true);
                return;
            }
            bool isUdKconSpr = false;
            // Classes 1, 2 and 8 use fixed sprite names. Every other class builds its names from
            // its index: 16 gives "icon1_class_big_16" and "roleBg_roleCreate_16". Every path
            // keeps the hero backdrop 37 high at its atlas width.
            switch (changedClass.index)
            {
                case 1:
                    curClassSpr_big.spriteName = "lbl_soldier_big_1";
                    heroSprite.spriteName = "roleBg_roleCreate_3";
                    heroSprite.SetDimensions(heroSprite.GetAtlasSprite().width, 37);
                    isUdKconSpr = true;
                    break;

                case 2:
                    curClassSpr_big.spriteName = "lbl_gunner_big_1";
                    heroSprite.spriteName = "roleBg_roleCreate_9";
                    heroSprite.SetDimensions(heroSprite.GetAtlasSprite().width, 37);
                    isUdKconSpr = true;
                    break;

                case 8:
                    curClassSpr_big.spriteName = "lbl_arcane_big_1";
                    heroSprite.spriteName = "roleBg_roleCreate_6";
                    heroSprite.SetDimensions(heroSprite.GetAtlasSprite().width, 37);
                    isUdKconSpr = true;
                    break;
            }
            if (!isUdKconSpr)
            {
                curClassSpr_big.spriteName = "icon1_class_big_" + changedClass.index;
                heroSprite.spriteName = "roleBg_roleCreate_" + changedClass.index;
                heroSprite.SetDimensions(heroSprite.GetAtlasSprite().width, 37);
            }
        }
        Dirty(true);
    }

    /// <summary>
    /// Fills classSelectGrid, in ascending order, with every class id from 1 to 15 that has a
    /// HeroCreateInfo template, except 4.
    /// </summary>
    void RefreshClassSelectDisplay()
    {
        List<UIItemData> classSelectList = new List<UIItemData>();

        for(uint classId = 1 ; classId < 16 ; classId++)
        {
            if(classId == 4)
                continue;
            HeroCreateInfo item;
            if (HeroCreateInfo.mTemplateList.TryGetValue(classId, out item))
            {
                classSelectList.Add(item);
            }
        }
        classSelectGrid.DataProvider = classSelectList;
    }

    /// <summary>
    /// Uses the same subclass formula as OnSelectClassChange, but reads m_CurPlayerclass and leaves
    /// out the base class; with class 1 it tries 16, 32 and 64.
    /// </summary>
    void RefreshChangeClassDisplay()
    {
        uint firstClassId = 0x01u << (int)(Mathf.Log((uint)m_CurPlayerclass) / Mathf.Log(2)) * 3 + 1 + 3;

        List<UIItemData> changeClassList = new List<UIItemData>();

        for (uint classId = firstClassId ; classId < firstClassId << 3 ; classId <<= 1)
        {
            HeroCreateInfo item = null ;
            if (HeroCreateInfo.mTemplateList.TryGetValue(classId, out item))
            {
                changeClassList.Add(item);
            }
        }
        changeClassGrid.DataProvider = changeClassList;
    }

    /// <summary>
    /// Each pass hides entry i and then shows the entry for number (1 shows 0, 2 shows 1, 8 shows
    /// 2), so after the loop only that entry is visible. Any other number leaves every entry
    /// hidden, and number 8 needs at least three entries.
    /// </summary>
    void setAttr(int number)
    {
        for(int i = 0 ; i < listClassAttr.Count ; i++)
        {
            listClassAttr[i].SetActive(false);
            switch(number)
            {
                case 1:
                    listClassAttr[0].SetActive(true);
                    break;
                case 2:
                    listClassAttr[1].SetActive(true);
                    break;
                case 8:
                    listClassAttr[2].SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Each frame this advances touch input, aims the shadow light camera at the model anchor and,
    /// on iPhone X, checks the screen orientation again.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        m_touchInput.Update();

        //动态阴影
        if (null != ShadowLight.Instance)
        {
            ShadowLight.Instance.UpdateDirectionLightCamera(m_posC);
        }

        if (AppGame.Instance.m_bIsiPhoneX)
        {
            SetIphoneX(Screen.orientation);
        }
    }

    ScreenOrientation xOrientation = ScreenOrientation.Portrait;
    /// <summary>
    /// Acts only when the orientation changes, and the stored value starts as Portrait, so the
    /// first landscape frame applies the offset. Landscape left moves the left panel 50 units in,
    /// landscape right moves the right panel 50 units in, and each resets the other panel to zero.
    /// Other orientations are stored but move nothing.
    /// </summary>
    public void SetIphoneX(ScreenOrientation ori)
    {
        if (xOrientation != ori)
        {
            xOrientation = ori;
            if (xOrientation == ScreenOrientation.LandscapeLeft)
            {
                gbLeftContent.transform.localPosition = new Vector3(50, 0, 0);
                gbrightContent.transform.localPosition = new Vector3(0, 0, 0);             
            }
            else if (xOrientation == ScreenOrientation.LandscapeRight)
            {
                gbrightContent.transform.localPosition = new Vector3(-50, 0, 0);
                gbLeftContent.transform.localPosition = new Vector3(0, 0, 0);
            }
        }
    }

    bool m_showMoveIn = false;
    protected override void OnOpen()
    {
        // With clear flags set to Depth, the UI camera clears only depth, so whatever was rendered
        // earlier in the frame stays behind the form.
        oldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        oldCamera.clearFlags = CameraClearFlags.Depth;

        AccountName.value = AccountName.defaultText;
        GameObject criti = GameObject.Find("Main Camera");
        if (criti != null)
        {
            Camera cri = criti.GetComponent<Camera>();
            // The main camera stops drawing GUILayer; the load callbacks put models on
            // PlayerLayer.
            cri.cullingMask = ~(1 << LayerMask.NameToLayer("GUILayer"));
        }

        ShowFireName(isFireName);
        m_showMoveIn = false;

        GameObject scene = GameObject.Find("sence");
        // These scene objects are looked up on every open; ShowScene matches background slots 0 to
        // 2 to base classes.
        background[0] = UnityHelper.Find(scene, "LoginScene_beijin (1)", true);
        background[1] = UnityHelper.Find(scene, "LoginScene_beijin (2)", true);
        background[2] = UnityHelper.Find(scene, "LoginScene_beijin (3)", true);
        // Keys 1, 2 and 8 all point to the same effect object, and each subclass has its own.
        // ShowScene reads this with the indexer, so a class id missing here throws there.
        backgroundSfx[1u] = UnityHelper.Find(scene, "sfx_58147_jczy", true);
        backgroundSfx[2u] = UnityHelper.Find(scene, "sfx_58147_jczy", true);
        backgroundSfx[8u] = UnityHelper.Find(scene, "sfx_58147_jczy", true);
        backgroundSfx[16u] = UnityHelper.Find(scene, "sfx_58148_lrzj", true);
        backgroundSfx[32u] = UnityHelper.Find(scene, "sfx_58149_fbjs", true);
        backgroundSfx[64u] = UnityHelper.Find(scene, "sfx_58150_sgqs", true);
        backgroundSfx[128u] = UnityHelper.Find(scene, "sfx_58151_cjls", true);
        backgroundSfx[256u] = UnityHelper.Find(scene, "sfx_58152_clxlz", true);
        backgroundSfx[512u] = UnityHelper.Find(scene, "sfx_58153_hyyx", true);
        backgroundSfx[8192u] = UnityHelper.Find(scene, "sfx_58154_ryfh", true);
        backgroundSfx[16384u] = UnityHelper.Find(scene, "sfx_58155_hbfs", true);
        backgroundSfx[32768u] = UnityHelper.Find(scene, "sfx_58156_ltsmd", true);

        m_animation = Camera.main.gameObject.GetComponent<Animation>();

        base.OnOpen();
        // Both branches rebuild the two grids; the first branch only replaces the 1024 sentinel
        // with class 1 before doing so.
        if(m_CurPlayerclass == 1024)
        {
            m_CurPlayerclass = 1;       
            RefreshChangeClassDisplay();
            RefreshClassSelectDisplay();
        }
        else
        {
            RefreshChangeClassDisplay();
            RefreshClassSelectDisplay();
        }
        
        // A PanelWithMouse is added on each open; the load callbacks point its target at the shown
        // model.
        gameObject.AddComponent<PanelWithMouse>();
        EffectEventDelegate.IsSingleAudio = true;
        Camera.main.gameObject.transform.localPosition = new Vector3(-0.5f, 2.38f, 3.73f);
    }

    public override bool ReOpen()
    {
        return true;
    }

    /// <summary>
    /// Spell clicks are ignored while a preview is running. The handler shows the text of the
    /// matching spellDes entry, then starts PlayAnim by name; starting by name passes no arguments,
    /// so the spell id and model travel through tSpellId and tGo.
    /// </summary>
    void OnSelectChangeSpell(UIItemSlot selected)
    {
        if (selected != null && isFinished)
        {
            NewClassSpellSlot slot = (NewClassSpellSlot)selected;
            for (int i = 0; i < HeroCreateInfo_spellDes.mTemplateList.Count; i++)
            {
                if (HeroCreateInfo_spellDes.mTemplateList[i].index == slot.data.SpellId)
                {
                    calssName.text = slot.data.spellName;
                    calssDesc.text = DataManager.GetStringLangById(HeroCreateInfo_spellDes.mTemplateList[i].desIndex);
                }
            }
            if (notPlayCameraAnimSpellSlot == selected)
            {
                tPlayCamera = true;
            }
            else
            {
                tPlayCamera = true;
            }
            tSpellId = slot.data.SpellId;
            tGo = Instance.GetPlayerObject();
            StartCoroutine("PlayAnim");
            if (m_animation != null)
            {
                // When a camera animation exists, the other spell slots, classGrid, baseGrid and
                // the close button stay locked until PlayAnim re-enables them.
                talentSpellGrid.DisableExcept(selected);
                classGrid.Enable(false);
                baseGrid.Enable(false);
                gbClose.SetActive(false);       
            }
            oldSelectSpell = selected;
            notPlayCameraAnimSpellSlot = selected;
        }
    }
    bool tPlayCamera = false;
    uint tSpellId = 0;
    GameObject tGo;
    bool isFinished = true;
    /// <summary>
    /// Plays camera "idle11" for 0.667 s, then the spell for the duration SpellView returns, then
    /// "idle12" for 0.667 s. Only then are the grids re-enabled and isFinished set, so a 2 s spell
    /// holds the form for about 3.3 s.
    /// </summary>
    public IEnumerator PlayAnim()
    {
        isFinished = false;
        if(m_animation != null && tPlayCamera == true)
        {
            m_animation.Play("idle11");
            yield return new WaitForSeconds(0.667f);
        }
        
        float time = SpellView.PlaySpellAnim(tSpellId, tGo, false);
        yield return new WaitForSeconds(time);
        if (m_animation != null && tPlayCamera == true)
        {
            m_animation.Play("idle12");
            yield return new WaitForSeconds(0.667f);
        }
        talentSpellGrid.Enable(true);
        classGrid.Enable(true);
        baseGrid.Enable(true);

        gbClose.SetActive(true);

        isFinished = true;
    }

    /// <summary>
    /// Returns the cached model for the enum class, or null if that class has not been picked since
    /// the form opened.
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
    /// Handler for classGrid: updates the art and text, switches the scene, then shows the class's
    /// model, loading it on the first pick, and refreshes the spell list through the load callback.
    /// </summary>
    void OnSelectChange(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }
        changedClass = selected.GetItemData<HeroCreateInfo>();
        tempClass = changedClass;

        // Turning the effect off and then on restarts it even if it is already active.
        if (sfx_58147_jsm != null)
        {
            sfx_58147_jsm.SetActive(false);
            sfx_58147_jsm.SetActive(true);
        }

        int sn = (int)changedClass.index;
        bool isUdKconSpr = false;
        switch (sn)
        {           
            case 1:
                curClassSpr_big.spriteName = "lbl_soldier_big_1";
                isUdKconSpr = true;
                break;
            case 2:
                curClassSpr_big.spriteName = "lbl_gunner_big_1";
                isUdKconSpr = true;
                break;
            case 8:
                curClassSpr_big.spriteName = "lbl_arcane_big_1";
                isUdKconSpr = true;
                break;
        }
        // For classes 1, 2 and 8 only the big label changes here; heroSprite keeps what
        // OnSelectClassChange set.
        if (!isUdKconSpr)
        {
            curClassSpr_big.spriteName = "icon1_class_big_" + changedClass.index;
            heroSprite.spriteName = "roleBg_roleCreate_" + changedClass.index;
            heroSprite.SetDimensions(heroSprite.GetAtlasSprite().width, 37);
        }
        classDesc.text = DataManager.GetStringLangById(changedClass.des);
        m_CurPlayerClass = (PlayerClass)changedClass.index;

        ShowScene();
        int index = UnityHelper.EnumFlagToIndex((int)m_CurPlayerClass);

        // Hides the other models; the current model is shown by the load callbacks, not here.
        InVisibleCache(index);
        // On the first pick of a class, LoadItem gets a fresh GameObject through a ref argument
        // and calls LoadComplete1 when the load finishes. The object left in that argument is
        // cached at once, so a second pick goes to LoadComplete. item.body is read without a null
        // check, so the class must have a template.
        if (!m_cacheGO.ContainsKey(index))
        {     
            HeroCreateInfo item = null;
            HeroCreateInfo.mTemplateList.TryGetValue((uint)m_CurPlayerClass, out item);
            GameObject empty = new GameObject();
            FormManager.LoadItem(index, m_CurPlayerClass, item.body, item.weapon, 0, 0, 0, ref m_posC, ref empty, FormType.FORM_TYPE_CHANGE_CLASS,LoadComplete1);
            m_cacheGO.Add(index, empty);
        }
        else
        {
            this.LoadComplete(m_cacheGO[index]);
        }

        ChangeClassSlot[] slots = classGrid.GetComponentsInChildren<ChangeClassSlot>();
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SwitchSlectSprite();
        }
        oldSelect = selected;

    }

    /// <summary>
    /// Shows the effect for one second, then hides it.
    /// </summary>
    IEnumerator ShowSfx()
    {
        sfx_58147_jsm.SetActive(true);
        yield return new WaitForSeconds(1f);
        sfx_58147_jsm.SetActive(false);
    }

    protected GameObject[] background = new GameObject[3];
    protected Dictionary<uint, GameObject> backgroundSfx = new Dictionary<uint, GameObject>();
    /// <summary>
    /// Hides every background and effect, then shows the effect keyed by m_CurPlayerClass and the
    /// background for its base class: CLASS_ZHANSHI uses slot 1, CLASS_FASHI slot 2 and
    /// CLASS_LIEREN slot 0, and any other base class shows none.
    /// </summary>
    void ShowScene()
    {
        for(int i = 0 ; i < 3 ; i++)
        {
            if(background[i] != null)
            {
                background[i].SetActive(false);
            }
        }

        foreach (var item in backgroundSfx)
        {
            if (item.Value != null)
            {
                item.Value.SetActive(false);
            }
        }

        PlayerClass baseClass = (PlayerClass)DataManager.GetBaseClassId((uint)m_CurPlayerClass);

        if (backgroundSfx[(uint)m_CurPlayerClass] != null)
        {
            backgroundSfx[(uint)m_CurPlayerClass].SetActive(true);
        }

        if (baseClass == PlayerClass.CLASS_ZHANSHI)
        {
            NGUITools.SetActive(background[1],true);
        }
        else if (baseClass == PlayerClass.CLASS_FASHI)
        {
            NGUITools.SetActive(background[2],true);
        }
        else if (baseClass == PlayerClass.CLASS_LIEREN)
        {
            NGUITools.SetActive(background[0],true);
        }
    }

    /// <summary>
    /// Adds the Spell_Learn entry for the id if it exists; a missing id is skipped without notice.
    /// </summary>
    public void GetSkill(int shillid, List<UIItemData> spellList)
    {
        if (Spell_Learn.mTemplateList.ContainsKey((uint)shillid))
        {
            spellList.Add(Spell_Learn.mTemplateList[(uint)shillid]);
        }
    }

    Camera oldCamera;

    public void MoveIn()
    {
    }

    public void MoveOut()
    {
    }

    /// <summary>
    /// Returns the models through ObjectPool and empties every grid, so the next open reloads them.
    /// It also turns off the single-audio mode set in OnOpen and stops running player audio.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();

        foreach (KeyValuePair<int, GameObject> item in m_cacheGO)
        {
            if (item.Value != null)
            {
                ObjectPool.Instance.DestroyObject(item.Value, true);
            }
        }
        m_cacheGO.Clear();
        oldSelect = null;
        classGrid.DataProvider = null;
        changeClassGrid.DataProvider = null;
        classSelectGrid.DataProvider = null;
        talentSpellGrid.DataProvider = null;
        EffectEventDelegate.IsSingleAudio = false;
        EffectEventDelegate.StopAllPlayerAudio();
    }

    /// <summary>
    /// Uses the int class field, unlike GetPlayerObject, to choose which cached model stays
    /// visible, and allows a create click again.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();

        int index = UnityHelper.EnumFlagToIndex(m_CurPlayerclass);
        InVisibleCache(index);

        ShowScene();
        isFirstClickCreate = true;
    }

    /// <summary>
    /// Plays the spell at once on the current model, with no camera moves, text update or grid
    /// lock.
    /// </summary>
    void OnSelectChangeSpell1(UIItemSlot selected)
    {
        if (selected != null)
        {
            NewClassSpellSlot slot = (NewClassSpellSlot)selected;
            SpellView.PlaySpellAnim(slot.data.SpellId, Instance.GetPlayerObject(), false);
            oldSelectSpell = selected;
        }
    }

    /// <summary>
    /// Classes 1, 2 and 8 get three fixed spell ids. Any other class gets every Spell_Learn entry
    /// with learn type 0, level 1 and requireClass equal to its index, in table order.
    /// </summary>
    public void ResetSkill(HeroCreateInfo changedClass , GameObject obj)
    {
        List<UIItemData> playerSpellList = new List<UIItemData>();

        if (changedClass.index == 1u)
        {
            GetSkill(10001001, playerSpellList);
            GetSkill(10002001, playerSpellList);
            GetSkill(10003001, playerSpellList);
        }
        else if (changedClass.index == 2u)
        {
            GetSkill(20001001, playerSpellList);
            GetSkill(20002001, playerSpellList);
            GetSkill(20003001, playerSpellList);
        }
        else if (changedClass.index == 8u)
        {
            GetSkill(80001001, playerSpellList);
            GetSkill(80002001, playerSpellList);
            GetSkill(80003001, playerSpellList);
        }
        else
        {
            foreach(var item in Spell_Learn.mTemplateList)
            {
                if (item.Value.spellLearnType == 0 && item.Value.requireClass == changedClass.index && item.Value.spellLevel == 1)
                {
                    playerSpellList.Add(item.Value);
                }
            }
        }

        talentSpellGrid.DataProvider = playerSpellList;
        oldSelectSpell = null;

        // Three or four slots are placed at fixed positions; any other count keeps the grid's own
        // layout.
        if(playerSpellList.Count == 3)
        {
            talentSpellGrid.transform.GetChild(0).localPosition = new Vector3(156, 141, 0);
            talentSpellGrid.transform.GetChild(1).localPosition = new Vector3(98, 63, 0);
            talentSpellGrid.transform.GetChild(2).localPosition = new Vector3(212, 63, 0);
        }
        else if(playerSpellList.Count == 4)
        {
            talentSpellGrid.transform.GetChild(0).localPosition = new Vector3(156, 162, 0);
            talentSpellGrid.transform.GetChild(1).localPosition = new Vector3(95, 100, 0);
            talentSpellGrid.transform.GetChild(2).localPosition = new Vector3(212, 100, 0);
            talentSpellGrid.transform.GetChild(3).localPosition = new Vector3(157, 40, 0);
        }

        // Reads the first slot, so the list must hold at least one spell; this text stays until a
        // spell is clicked.
        NewClassSpellSlot slot = talentSpellGrid.GetComponentsInChildren<NewClassSpellSlot>()[0];
        for (int i = 0; i < HeroCreateInfo_spellDes.mTemplateList.Count; i++)
        {
            if (HeroCreateInfo_spellDes.mTemplateList[i].index == slot.data.SpellId)
            {
                calssName.text = slot.data.spellName;
                calssDesc.text = DataManager.GetStringLangById(HeroCreateInfo_spellDes.mTemplateList[i].desIndex);
            }
        }

        AppGame.PlayAnim(tempClass, obj.transform.parent.gameObject);
    }

    /// <summary>
    /// Callback for a fresh load: sets scale 1 and PlayerLayer, points the mouse panel at the
    /// model, shows it and fills the spell grid. Unlike LoadComplete, it does not check tempClass
    /// for null.
    /// </summary>
    public void LoadComplete1(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        obj.transform.localScale = new Vector3(1, 1, 1);
        UnityHelper.SetGameObjectLayer(obj, LayerMask.NameToLayer("PlayerLayer"), false);
        if (gameObject.GetComponent<PanelWithMouse>() != null)
        {
            gameObject.GetComponent<PanelWithMouse>().target = obj.transform;
        }
        obj.SetActive(true);

        HeroCreateInfo item = null;
        HeroCreateInfo.mTemplateList.TryGetValue((uint)m_CurPlayerclass, out item);
     
        ResetSkill(tempClass, obj);
    }

    /// <summary>
    /// Does the same as LoadComplete1 for a cached model, but skips the spell grid when tempClass
    /// is null.
    /// </summary>
    public void LoadComplete(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        obj.transform.localScale = new Vector3(1, 1, 1);
        UnityHelper.SetGameObjectLayer(obj, LayerMask.NameToLayer("PlayerLayer"), false);
        if (gameObject.GetComponent<PanelWithMouse>() != null)
        {
            gameObject.GetComponent<PanelWithMouse>().target = obj.transform;
        }
        obj.SetActive(true);

        HeroCreateInfo item = null;
        HeroCreateInfo.mTemplateList.TryGetValue((uint)m_CurPlayerclass, out item);
        if (tempClass != null)
        {
            ResetSkill(tempClass, obj);
        }
    }

    /// <summary>
    /// Waits 0.01 s, so the animation call happens on a later frame.
    /// </summary>
    public IEnumerator PlayAnim(HeroCreateInfo heroCreateInfo, GameObject go)
    {
        yield return new WaitForSeconds(0.01f);
        AppGame.PlayAnim(heroCreateInfo, go);
    }

    /// <summary>
    /// Only hides models: the entry at index is left as it is.
    /// </summary>
    protected void InVisibleCache(int index)
    {
        foreach (KeyValuePair<int, GameObject> item in m_cacheGO)
        {
            if (item.Value != null && item.Key != index)
            {
                item.Value.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the raw text; OnClickCreate trims it before sending.
    /// </summary>
    public string GetPlayerName()
    {
        return AccountName.value;
    }
    public byte GetPlayerClass()
    {
        return (byte)m_CurPlayerclass;
    }


    /// <summary>
    /// Only stores the flag; nothing visible changes here.
    /// </summary>
    private void ShowFireName(bool isShow)
    {
        isFireName = isShow;
    }

    void OnClickFireName()
    {
        if(isFireName)
        {
            ShowFireName(false);
        }
        else
        {
            ShowFireName(true);
        }
    }

    void OnClickRandom()
    {
        if(isFireName)
            AccountName.value = GetName();
        else
            AccountName.value = GetNormalName();
    }

    /// <summary>
    /// Class 8 draws from the female list and every other class from the male list. Random.Range
    /// with int arguments excludes its upper bound, so the index stays within 0..Count-1, and an
    /// empty list throws.
    /// </summary>
    public string GetNormalName()
    {
        string name = string.Empty;
        if (m_CurPlayerclass != 8)
        {
            int index = Mathf.RoundToInt(UnityEngine.Random.Range(0, normal_male_lastNames.Count));
            name = normal_male_lastNames[index];
        }
        else
        {
            int index = Mathf.RoundToInt(UnityEngine.Random.Range(0, normal_female_lastNames.Count));
            name = normal_female_lastNames[index];
        }
        string retName = name.Trim();

        return retName;
    }

    /// <summary>
    /// Joins first name then last name, using the female pools for class 8. If the first name has
    /// more than two Han characters, last names are drawn again until one has two or fewer, so that
    /// pool must hold such an entry or the loop never ends.
    /// </summary>
    public string GetName()
    {
        string name = string.Empty;
        int index = 0;
        string lastName = string.Empty;
        string firstName = string.Empty;
        bool ismale = true;
        if (m_CurPlayerclass != 8)
        {
            index = Mathf.RoundToInt(UnityEngine.Random.Range(0, mMaleFirstNames.Count));
            firstName = mMaleFirstNames[index];
            ismale = true;
        }
        else
        {
            index = Mathf.RoundToInt(UnityEngine.Random.Range(0, mFemaleFirstNames.Count));
            firstName = mFemaleFirstNames[index];
            ismale = false;
        }
        bool isThreeLength = GetHanNumFromString(firstName) > 2 ? true : false;
        List<string> lastname = ismale ? mLastNames : mLastNamesFemale;
        do
        {
            index = Mathf.RoundToInt(UnityEngine.Random.Range(0, lastname.Count));
            lastName = lastname[index];
        } while (isThreeLength && GetHanNumFromString(lastName) > 2);

        name = firstName + lastName;
        return name;
    }

    /// <summary>
    /// Tests each character against U+4E00..U+9FA5 on its own; "ab中文" gives 2, and an empty string
    /// gives 0.
    /// </summary>
    public static int GetHanNumFromString(string str)
    {
        int count = 0;
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[\u4E00-\u9FA5]{0,}$");
        for (int j = 0; j < str.Length; j++)
        {
            if (regex.IsMatch(str[j].ToString()))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Sends the create request at most once until OnReset. An empty or blank name, a character
    /// outside the allowed sets or a bad length each shows a message and stops the request.
    /// </summary>
    void OnClickCreate()
    {
        if(!isFirstClickCreate)
        {
            return; 
        } 
        if(AccountName.value.Trim() == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335190), true);
            return;
        }

        #region 限制名称字符类型

        // Strips each allowed set in turn: Latin letters, digits, Han U+4E00..U+9FA5, Hangul from
        // U+AC00 to U+D7FF and Thai U+0E00..U+0E7F. Anything left over, spaces included, rejects
        // the name, and this runs on the untrimmed text, so leading or trailing spaces also fail.
        string withoutLower = System.Text.RegularExpressions.Regex.Replace(AccountName.value, @"[a-z]", string.Empty);
        string withoutLetters = System.Text.RegularExpressions.Regex.Replace(withoutLower, @"[A-Z]", string.Empty);
        string withoutDigits = System.Text.RegularExpressions.Regex.Replace(withoutLetters, @"[0-9]", string.Empty);
        string withoutHanzi = System.Text.RegularExpressions.Regex.Replace(withoutDigits, @"[一-龥]", string.Empty);
        string withoutHangul = System.Text.RegularExpressions.Regex.Replace(withoutHanzi, @"[가-\uD7FF]", string.Empty);
        string leftover = System.Text.RegularExpressions.Regex.Replace(withoutHangul, @"[\u0E00-\u0E7F]", string.Empty);

        if (leftover != string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000361), true);
            return;
        }

        #endregion

        //限制长度 - 14个字符
        var chnId = UnityHelper.ChinaCharNum(AccountName.value);
        // Characters counted by ChinaCharNum weigh 2 and all others 1, with 14 as the cap and 2
        // raw characters as the minimum. For example, 5 such characters plus 4 letters weigh 14
        // and pass; 6 plus 3 weigh 15 and fail.
        var totalId = AccountName.value.Length;
        if (chnId * 2 + (totalId - chnId) > 14 || AccountName.value.Length < 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335191), true);
            return;
        }

        // The same int class is stored on the hero and sent as a byte with the trimmed name.
        Hero.MyHero.m_ChooseClass = (PlayerClass)m_CurPlayerclass;
        Hero.MyHero.GameServerSession.m_CharacterHandler.SendCreateCharacter(AccountName.value.Trim(), (byte)m_CurPlayerclass, 0);
        if(isFirstClickCreate)
        {
            isFirstClickCreate = false;
        }
       
    }

    /// <summary>
    /// Puts back the 1024 sentinel so the next open starts from class 1. With no existing
    /// characters the player goes back to login; otherwise the form returns to role selection.
    /// </summary>
    void OnClickGoback()
    {
        m_CurPlayerclass = 1024;
        changedClass = null;

        if (Hero.MyHero.GameServerSession.m_CharacterHandler.Characters.Count == 0)
        {
            RoleSelectorView.OutLogin();
            return;
        }
        MainUILayer.Instance.SwitchForm("RoleSelector");
    }

    /// <summary>
    /// These click handlers only set the int class id and mark the form dirty; they reload neither
    /// the grids nor the model.
    /// </summary>
    void OnClickMohu()
    {
        m_CurPlayerclass = 4;
        Dirty(true);
    }

    void OnClickZhanshi()
    {
        m_CurPlayerclass = 1;
        Dirty(true);
    }

    void OnClickLieren()
    {
        m_CurPlayerclass = 2;
        Dirty(true);
    }

    void OnClickFashi()
    {
        m_CurPlayerclass = 8;
        Dirty(true);
    }

    // <summary>
    // 显示职业信息
    // </summary>
    void ShowJobInfo()
    {
        // Pushes the info form on top and shows data for the int class id.
        DutyInfoView child = ((DutyInfoView)MainUILayer.Instance.PushForm("DutyInfoView"));
        child.ShowDATA((uint)m_CurPlayerclass);
    }

    void OnClickShowClassInfo()
    {
        MainUILayer.Instance.SwitchForm("ChangeClassShowForm");
    }
}
