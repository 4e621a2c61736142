/*
 * Runs the mount/pet screen as a tabbed form. On opening, it switches the camera to a mount
 * preview with a narrowed culling mask and subscribes to the hero's attribute changes. OnClose
 * restores the camera state and removes the subscription, so the two must stay paired. Grid slots
 * report clicks through the static mInstance, which sets m_selectmount; the delete, wash and model
 * actions then act on that selection. PrepareBagItemData builds m_lstMountStruct as three LstData
 * groups, one per mount kind, each sorted by fighting power with equipped mounts first.
 */
using ZalleVik;
using System.Collections.Generic;
using UnityEngine;

public class MountView : TableForm
{
    public static MountView mInstance;
    public UIItemGrid GridMount;
    public UILabel lblGold;
    public UILabel lblSilver;
    public UILabel lblBindGold;
    /// <summary>
    /// Remembered from the last hatch, star-up or spell tab opened, so OnClickFAQ shows the
    /// matching help topic.
    /// </summary>
    private FAQTYPE m_faqType;
    [HideInInspector]
    public MountStruct m_selectmount;
    public GameObject UIMountInfo;
    public GameObject gbUIWash;
    public GameObject gbUIHuanHua;
    public GameObject gbUIFeed;
    public GameObject gbUILvUp;
    public GameObject gbUIPetModel;
    public GameObject gbUIPetUpStar;
    public UILabel lblMountNum;
    public List<UIItemData> m_lstMountStruct = new List<UIItemData>();
    public UIToggle toggMountInfo;
    public UIToggle togMountBookFirst;
    public GameObject[] selectObjs;
    public GameObject[] redPoints;
    public Quaternion m_heroQ;
    public WingForm m_WingForm;
    /// <summary>
    /// Index of the active top tab: 0 and 1 come from OnClickMoli and OnClickWusi, and 2 from
    /// OnClickWing.
    /// </summary>
    private int currentForm = 0;

    public enum MenuType
    {
        MountInfo,
        lvUp,
        wash,
        starUP,
        spell,
        hatch,
        Huanhua,
        Feed,
        Model,
        Book,
    }

    private float oldCaremaScale;
    private Vector3 oldCaremaEularAngle;
    private int cullMask;
    public bool m_ShowWashDel = false;

    public override ZalleVik.FormType GetFormType()
    {
        return FormType.FORM_TYPE_MOUNT;
    }

    protected override void Awake()
    {
        base.Awake();
        // Set before any slot can call ChangePetSelect; it is never cleared, so it keeps pointing
        // at this form.
        mInstance = this;
    }

    void OnDestroy()
    {
    }

    protected override void OnOpen()
    {
        if (Joystick.instance != null)
        {
            Joystick.instance.gameObject.SetActive(false);
        }

        m_selectmount = null;
        // The camera scale, angle and culling mask are saved before the mask is replaced below;
        // OnClose writes these three values back.
        oldCaremaScale = AppGame.Instance.m_CameraScale;
        oldCaremaEularAngle = CameraController.Instance.EularAngle;
        cullMask = CameraController.Instance.CullingMask;
        // During preview, the camera renders only the player, default, reflection/refraction,
        // water, effect and NPC layers.
        CameraController.Instance.CullingMask = (1 << LayerMask.NameToLayer("PlayerLayer")) |
            (1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("RefractLayer") | 1 << LayerMask.NameToLayer("ReflectLayer") | 1 << LayerMask.NameToLayer("Water") | (1 << LayerMask.NameToLayer("PlayerEffectLayer") | 1 << LayerMask.NameToLayer("EffectLayer") | 1 << LayerMask.NameToLayer("NpcLayer")));
        // Removed again in OnClose; opening the form twice without closing it would register the
        // handler twice.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
        CameraController.Instance.SetCameraCtrlType(CameraCtrlType.Camera_Mount_Preview);

        // base.OnOpen runs before the tab is reset to 0, so the tab choice below is applied last.
        base.OnOpen();

        currentForm = 0;
        SetNextTableId(currentForm);

        SelectTable(currentForm);
        redPoints[0].SetActive(MainView.ShowPetRedPiont1());
        redPoints[1].SetActive(MainView.ShowPetRedPiont2());
    }

    private void SelectTable(int tId)
    {
        // Shows only the highlight object whose index equals tId; every other one is hidden.
        if (selectObjs == null) return;
        for (int i = 0; i < selectObjs.Length; i++)
        {
            if (i == tId)
                selectObjs[i].SetActive(true);
            else
                selectObjs[i].SetActive(false);
        }
    }

    private void myOnAtrDataChanged(uint attrId)
    {
        // Events that arrive while the form is hidden are dropped; OnReset refreshes the money
        // when the form is shown again.
        if (!gameObject.activeSelf)
        {
            return;
        }
        // Only attribute ids 16, 17 and 18 refresh the currency labels.
        if (attrId == 16u || attrId == 17u || attrId == 18u)
        {
            showMoney();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        if (Joystick.instance != null)
        {
            Joystick.instance.gameObject.SetActive(true);
        }

        CameraController.Instance.EularAngle = oldCaremaEularAngle;
        CameraController.Instance.SetCamSale(oldCaremaScale);
        // Resets the hero's mount and weapon visuals, which the preview may have changed, before
        // control returns to the follow camera.
        Hero.MyHero.Controller.ResetMount();
        Hero.MyHero.Controller.ResetWeapon(false, true);
        Hero.MyHero.Controller.ResetWeaponEffect(false, true);
        CameraController.Instance.CullingMask = cullMask;
        CameraController.Instance.SetCameraCtrlType(CameraCtrlType.Camera_Follow);
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }

    private void showMoney()
    {
        RefreshCurrencyNum();
    }

    protected override void OnReset()
    {
        showMoney();
    }

    private void showModelAttri()
    {
    }

    protected override void Update()
    {
        base.Update();
    }

    public void ChangePetSelect(UIItemSlot selected)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (selected != null)
        {
            // The cast throws if a slot of another type is passed, so only MountItemSlot should
            // call this.
            MountItemSlot mountSlot = (MountItemSlot)selected;
            m_selectmount = mountSlot.mount;
            showModelAttri();
        }
    }

    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_MOUNT);
    }

    void OnClickMountDel()
    {
        // There are two rejections with the same message: no selection at all, or a selection
        // whose guid is 0.
        if (m_selectmount == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000079), true);
            return;
        }
        if (m_selectmount.m_nGuid == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000079), true);
            return;
        }
        // The delete request is sent only from DelNext, after the player confirms; cancel does
        // nothing.
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(510001016), DataManager.GetCommandName(CommandName.eOK), new Response(DelNext),
           DataManager.GetCommandName(CommandName.eCancel), null);
    }

    void DelNext(MessageBox box)
    {
        GameSession.Instance.m_SpellHandler.SendMountDel(m_selectmount.m_nGuid);
        // The selection is cleared right away, so any later action must wait for a new slot click.
        m_selectmount = null;
    }

    public void PrepareBagItemData()
    {
        // Bails out before clearing, so the previous groups stay in place if the hero or its
        // storage is missing.
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
        {
            return;
        }
        m_lstMountStruct.Clear();
        // Buckets 0, 1 and 2 become the three LstData groups, in that order.
        Dictionary<int, List<UIItemData>> lstdataList = new Dictionary<int, List<UIItemData>>();
        lstdataList.Add(0, new List<UIItemData>());
        lstdataList.Add(1, new List<UIItemData>());
        lstdataList.Add(2, new List<UIItemData>());
        foreach (KeyValuePair<uint, UIItemData> kvp in Hero.MyHero.m_lstMountStruct)
        {
            MountStruct temp = (MountStruct)kvp.Value;
            // Attribute ids are used directly as indexes into a 15-slot array, so this covers ids
            // 0 to 14. Pairs with both id and value 0 are skipped as empty.
            uint[] attValue = new uint[15];
            for (int i = 0; i < 5; i++)
            {
                if (temp.m_nAttId[i] == 0 && temp.m_nAttValue[i] == 0)
                {
                    continue;
                }
                attValue[temp.m_nAttId[i]] = temp.m_nAttValue[i];
            }
            temp.fight = DataManager.GetFighting(attValue);
            ItemPet templatetemp;
            // Mounts with no ItemPet template are left out of every group. A template with ismount
            // 0 goes to bucket 2 (icon "mountu"), 1 goes to bucket 1 ("mountc"), and any other
            // value goes to bucket 0 ("pet_mount_3"). This matches the mapping in
            // MountItemSlot.SetMountType.
            if (ItemPet.mTemplateList.TryGetValue(temp.m_nMountId, out templatetemp))
            {
                if (templatetemp.ismount == 0)
                {
                    lstdataList[2].Add(temp);
                }
                else if (templatetemp.ismount == 1)
                {
                    lstdataList[1].Add(temp);
                }
                else
                {
                    lstdataList[0].Add(temp);
                }
            }
        }

        for (int i = 0; i < 3; i++)
        {
            LstData dataList = new LstData();
            if (i == 0)
            {
                dataList.icon = "pet_mount_3";
            }
            else if (i == 1)
            {
                dataList.icon = "mountc";
            }
            else
            {
                dataList.icon = "mountu";
            }
            dataList.Data = lstdataList[i];
            // Bubble sort in descending order of score, done in place on the bucket list. Swaps
            // happen only when the left score is strictly lower, so equal scores keep their order.
            for (int j = 0; j < dataList.Data.Count - 1; ++j)
            {  //比较n-1趟
                for (int k = 0; k < dataList.Data.Count - 1 - j; ++k)
                {
                    MountStruct ms1 = (MountStruct)dataList.Data[k];
                    MountStruct ms2 = (MountStruct)dataList.Data[k + 1];
                    // Equipped mounts get 10000 added to their score. An equipped mount with fight
                    // 300 scores 10300 and stays ahead of an unequipped one with fight 5000.
                    uint fight1 = ms1.m_bEquipped ? 10000 + ms1.fight : ms1.fight;
                    uint fight = ms2.m_bEquipped ? 10000 + ms2.fight : ms2.fight;
                    if (fight1 < fight)
                    {
                        UIItemData temp1 = ms1;
                        dataList.Data[k] = ms2;
                        dataList.Data[k + 1] = temp1;
                    }
                }
            }
            for (int l = 0; l < dataList.Data.Count; l++)
            {
                MountStruct ms = (MountStruct)dataList.Data[l];
                uint fight = ms.m_bEquipped ? 10000 + ms.fight : ms.fight;
                Debuger.Log(" " + fight);
            }
            m_lstMountStruct.Add(dataList);
        }
    }

    public int LstSort(UIItemData ite, UIItemData ite1)
    {
        MountStruct ms1 = (MountStruct)ite;
        MountStruct ms2 = (MountStruct)ite1;
        int a = 0;
        int b = 0;
        // When the first mount is equipped it gets the 10000 bonus; otherwise the second one gets
        // it if equipped. Returns -1 when the first total is larger, so higher totals come first.
        if (ms1.m_bEquipped)
            a = 10000; else if (ms2.m_bEquipped) b = 10000;
        a += (int)ms1.fight;
        b += (int)ms2.fight;
        if (a > b) { return -1; }
        else if (a < b) { return 1; }
        else { return 0; }
    }
    void OnClickPetWash()
    {
        PetWashNext(null);
    }
    public void PetWashNext(MessageBox messageBox)
    {
        // Currency 3 must reach 50. With 20, the buy form opens for the 30 missing, and no wash is
        // sent.
        if (Hero.MyHero.GetMoney(3u) < 50)
        {
            BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
            form.Show(3, 8, (uint)(50 - Hero.MyHero.GetMoney(3u)));
            return;
        }
        // Uses m_selectmount without a null check, so a mount must be selected first.
        GameSession.Instance.m_SpellHandler.SendMountWash(m_selectmount.m_nGuid);
    }


    void OnClickShowWashDel()
    {
        m_ShowWashDel = m_ShowWashDel ? false : true;
        // Flips the flag and marks the form dirty, so it redraws with the new state.
        Dirty(true);
    }

    void OnClickShowPetModel()
    {
        if (m_selectmount != null)
        {
            gbUIPetModel.SetActive(true);
            gbUIPetModel.GetComponent<UIPetModel>().Show(m_selectmount);
        }

    }

    void OnClickSaveWashAtt()
    {
        bool showMessage = false;
        // The confirm is sent only if at least one washed value is nonzero; an all-zero wash
        // result sends nothing.
        for (int i = 0; i < m_selectmount.m_nAttWashValue.Length; i++)
        {
            if (m_selectmount.m_nAttWashValue[i] != 0)
            {
                showMessage = true;
                break;
            }
        }
        if (showMessage)
            GameSession.Instance.m_SpellHandler.SendMountWashConfirm(m_selectmount.m_nGuid);
    }

    public void OnClickMountHath()
    {
        SetNextTable("UIPetHatch", true);
        Dirty(true);
        m_faqType = FAQTYPE.petCall;
    }

    public void OnClickPetAttr()
    {
        SetNextTable("UIMountInfo", true);
        Dirty(true);
    }

    public void OnClickUpStar()
    {
        // Each gated tab first checks the numeric entry id through UnityHelper.CheckCanEnter, then
        // requires at least one mount.
        if (!UnityHelper.CheckCanEnter(37, true))
            return;

        if (!CheckMountCount()) return;
        SetNextTable("UIPetUpstar", true);
        Dirty(true);
        m_faqType = FAQTYPE.petStar;
    }

    public void OnClickPetSpell()
    {

        if (!UnityHelper.CheckCanEnter(36, true))
            return;

        if (!CheckMountCount()) return;
        SetNextTable("UIPetSpell", true);
        Dirty(true);
        m_faqType = FAQTYPE.petSpell;
    }

    bool CheckMountCount()
    {
        if (Hero.MyHero.m_lstMountStruct.Count == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001017), true);
            return false;
        }
        return true;
    }

    void OnClickMountFeed()
    {
        if (!CheckMountCount())
        {
            return;
        }
        // Feeding has no tab of its own here; once the mount check passes, it opens the mount info
        // tab.
        OnClickPetAttr();
    }

    void OnClickFAQ()
    {
        FAQForm form = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        form.ShowDATA(m_faqType);
    }

    void OnClickMoli()
    {
        // Clicking the tab already active does nothing.
        if (currentForm != 0)
        {
            currentForm = 0;
            SetNextTableId(currentForm);
            SelectTable(currentForm);
        }
    }

    void OnClickWusi()
    {
        if (currentForm != 1)
        {
            currentForm = 1;
            SetNextTableId(currentForm);
            SelectTable(currentForm);
        }
    }
    void OnClickWing()
    {
        if (!UnityHelper.CheckCanEnter(196, true))
            return;

        // Shows the item in equip slot 13 in the wing form if one is equipped. The tab switch
        // happens either way.
        uint slotId = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(13u);
        Item item = Hero.MyHero.GetItemStorage().GetItem(slotId);
        if (item != null)
        {
            m_WingForm.ShowItem(item);
        }
        if (currentForm != 2)
        {
            currentForm = 2;
            SetNextTableId(currentForm);
        }
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        // Item and storage changes refresh both red dots; weapon decoration changes refresh only
        // the second.
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE ||
            args.Type == MPETypes.ITEMSTORAGE_UPGRADE || args.Type == MPETypes.ITEMSTORAGE_SWAP
            || args.Type == MPETypes.ITEMSTORAGE_LOAD || args.Type == MPETypes.ITEM_CHANGE_COUNT)
        {
            redPoints[0].SetActive(MainView.ShowPetRedPiont1());
            redPoints[1].SetActive(MainView.ShowPetRedPiont2());
        }
        else if (args.Type == MPETypes.WEAPON_DECORATE_UPDATE || args.Type == MPETypes.WEAPON_DECORATE)
        {
            redPoints[1].SetActive(MainView.ShowPetRedPiont2());
        }
    }
}

public class AttrData:UIItemData
{
	public uint index;
	public uint id;
	public uint current;
	public uint next;
	public uint max;
}

public class SpellAttr:UIItemData
{
	public string name = string.Empty;
	public string des=string.Empty;
	public int level;

	public string icon=string.Empty;
	public string icon1=string.Empty;

	public uint id;
	public uint nextId;
	public bool isMain;
}

/// <summary>
/// One group in m_lstMountStruct: Data holds that group's sorted MountStructs, and icon names its
/// kind sprite.
/// </summary>
public class LstData:UIItemData
{
	public List<UIItemData> Data = new List<UIItemData>();
	public string icon;
	public string name;
}
