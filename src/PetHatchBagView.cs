/*
 * Drives a pet bag form with two tabs: one lists soul items and builds an egg from them, the other
 * lists eggs and hatches a pet from them. OnReset rescans the hero's bag through
 * PreparePetItemData, keeps the items of the active tab (chosen by m_bshowEgg), sorts them by
 * quality and feeds them to the item grid. SetCoalesceEggView and SetCoalescePetView fill the cost
 * grid and result icon from ItemPetExchange rows and store the ids that the two click handlers
 * later send to the server. Server events for egg or pet compounding replay an effect, refresh or
 * clear the selection and, after a pet compound, show the result window.
 */
using ZalleVik;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetHatchBagView : TableForm
{
    public UIScrollView scollView;
    public UIItemGrid m_ItemGrird;
    public UIToggle[] PtebagTog;

    public GameObject hatchBtn;
    public GameObject coalesceBtn;

    public UISprite m_HeChengSprite;
    public UISprite m_HeChengQualitySp;
    /// <summary>
    /// Item id of the result icon currently shown; OnClickShowTips opens an item tip when it is
    /// above 0 and the guide view otherwise.
    /// </summary>
    uint m_HeChengItemId;

    public UIItemGrid m_ConsumeGrid;

    public GameObject[] m_SFX;

    public GameObject m_CompoundPetWinObj;
    public UITexture m_PetModel;
    GameObject m_PetObj;
    public UILabel m_PetName;
    public uint m_PetItemId;
    public UILabel m_Obtain;
    public UILabel lblInfo;

    /// <summary>
    /// Egg id sent by OnClickCoalesceEgg; set only when SetCoalesceEggView finds an exchange row,
    /// and zeroed by ResetViewSet so nothing is sent until a soul is chosen.
    /// </summary>
    uint m_CompoundEggId;
    /// <summary>
    /// Egg id sent by OnClickCoalescePet and re-checked after a pet compound; set by
    /// SetCoalescePetView, zeroed by ResetViewSet.
    /// </summary>
    uint m_ConsumeEggId;
    /// <summary>
    /// Soul item the egg recipe was looked up by; re-checked after an egg compound to decide
    /// whether the same recipe can stay selected.
    /// </summary>
    uint m_SoulItemId;

    protected string itemNumCountColor;
    protected string moneyNumCountColor;

    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened form.
    /// </summary>
    static PetHatchBagView instance;
    public static PetHatchBagView Instance
    {
        get { return instance; }
    }
    ItemPet petPos;

    public UISprite iconRedSoul;
    public UISprite iconRedEgg;

    /// <summary>
    /// True while the egg tab is active; OnReset uses it to pick which list is filled and shown.
    /// </summary>
    bool m_bshowEgg = false;

    /// <summary>
    /// Every bag item of type 30 with subType 99 or 100, rebuilt by PreparePetItemData; the two
    /// lists below are filtered from it.
    /// </summary>
    List<UIItemData> m_bagPetItemList = new List<UIItemData>();
    List<UIItemData> m_bagPetSoulItemList = new List<UIItemData>();
    List<UIItemData> m_bagPetEggItemList = new List<UIItemData>();

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_PetHatchBagView;
    }

    protected override void OnOpen()
    {
        // Opening resets both the quality frame and the effects so nothing from the last session
        // is still visible before the soul tab is selected.
        m_HeChengQualitySp.spriteName = "ZhuangBei(BaiZhuang)";
        m_SFX[0].SetActive(false);
        m_SFX[1].SetActive(false);
        base.OnOpen();

        this.ResetViewSet(true);

        m_CompoundPetWinObj.SetActive(false);
        m_PetObj = null;

        // The form always opens on the soul tab.
        OnClickBagSoul();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
        {
            // Plain item changes only mark the form dirty; the compound events below also reselect
            // the recipe.
            this.Dirty(false);
        }
        else if (args.Type == MPETypes.PET_EGG_COMPOUND)
        {//宠物蛋合成
            // Deactivating and then activating the effect object gives it a fresh enable even if
            // it is still active from the previous compound.
            m_SFX[0].SetActive(false);
            m_SFX[0].SetActive(true);
            // The bag list is rebuilt here, before the stock check, so the rest of this branch
            // sees the post-compound bag.
            PreparePetItemData();
            // If souls of the same kind remain, the same recipe stays selected; otherwise the
            // result icon and cost grid are cleared.
            if (Hero.MyHero.GetItemStorage().GetItemCount(m_SoulItemId) > 0)
            {
                SetCoalesceEggView(m_SoulItemId);
            }
            else
            {
                m_HeChengSprite.spriteName = string.Empty;
                m_HeChengQualitySp.spriteName = "ZhuangBei(BaiZhuang)";
                this.m_ConsumeGrid.DataProvider = null;
            }
            Dirty();
        }
        else if (args.Type == MPETypes.PET_COMPOUND)
        {//完成宠物合成
            m_SFX[1].SetActive(false);
            m_SFX[1].SetActive(true);
            PreparePetItemData();

            if (Hero.MyHero.GetItemStorage().GetItemCount(m_ConsumeEggId) > 0)
            {
                SetCoalescePetView(m_ConsumeEggId);
            }
            else
            {
                m_HeChengQualitySp.spriteName = "ZhuangBei(BaiZhuang)";
                m_HeChengSprite.spriteName = string.Empty;
                this.m_ConsumeGrid.DataProvider = null;
            }
            // m_PetItemId is not assigned anywhere in this form apart from being zeroed in
            // ResetViewSet, so the model is drawn only when it was set from outside.
            if (m_PetItemId != 0)
            {
               
                SetPetModel(m_PetItemId);
            }
            m_CompoundPetWinObj.SetActive(true);
            Dirty();
        }
    }

    void CloseCompoundPetWinObj()
    {
        // The model created by SetPetModel is destroyed before the window is hidden, so each
        // compound result draws a fresh model.
        GameObject.Destroy(m_PetObj);

        m_CompoundPetWinObj.SetActive(false);
    }
    void SetPetModel(uint petItemId)
    {
        if (ItemPrototype.mTemplateList.TryGetValue(m_PetItemId, out ItemPrototype proto))
        {
            m_PetName.text = DataManager.GetStringLangById(proto.nameId);
            string petModelPath = DataManager.GetAssetPathById(proto.appearance);
            m_PetName.color = DataManager.GetItemQualityTextColor(proto.quality);
            // DrawModel renders the prefab into m_PetModel and calls LoadFinished when the asset
            // is ready.
            m_PetObj = FormManager.DrawModel(this,this.m_PetModel, petModelPath, LoadFinished);
        }
    }

    void LoadFinished(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        GameObject loadObj = obj as GameObject;
        if (loadObj != null)
        {
            // The ItemPet row for the same id supplies height and scale; when there is none, the
            // model keeps its loaded transform.
            ItemPet.mTemplateList.TryGetValue(m_PetItemId, out ItemPet pPos);
            petPos = pPos;
            if (petPos != null)
            {
                // Only the y position is replaced; x and z stay as loaded, and the scale is
                // uniform on all three axes.
                loadObj.transform.localPosition = new Vector3(loadObj.transform.localPosition.x, petPos.petHeight, loadObj.transform.localPosition.z);
                loadObj.transform.localScale = new Vector3(petPos.petScale, petPos.petScale, petPos.petScale);
            }
        }
    }
    void mySelfOnAtrDataChanged(uint attrId)
    {
    }

    protected override void OnReset()
    {
        base.OnReset();
        PreparePetItemData();

        // Both filtered lists are cleared each time, but only the one for the active tab is filled
        // below, so the other stays empty until its tab is shown.
        m_bagPetSoulItemList.Clear();
        m_bagPetEggItemList.Clear();

        foreach (Item it in m_bagPetItemList)
        {
            if (m_bshowEgg)
            {
                // In the egg tab only subType 99 is kept; in the soul tab only subType 100.
                if (it.m_pProto.type == 30 && it.m_pProto.subType == 99)
                {
                    m_bagPetEggItemList.Add(it);
                }
            }
            else
            {
                if (it.m_pProto.type == 30 && it.m_pProto.subType == 100)
                {
                    m_bagPetSoulItemList.Add(it);
                }
            }
        }

        if (m_bshowEgg)
        {
            m_bagPetEggItemList.Sort(SortItem);
            m_ItemGrird.DataProvider = m_bagPetEggItemList;
            lblInfo.text = DataManager.GetStringLangById(520000716);
        }
        else
        {
            m_bagPetSoulItemList.Sort(SortItem);
            m_ItemGrird.DataProvider = m_bagPetSoulItemList;
            lblInfo.text = DataManager.GetStringLangById(520000715);
        }

        // The red hint icons are refreshed on every reset, from RedHintPointMgr and independently
        // of the active tab.
        iconRedEgg.gameObject.SetActive(RedHintPointMgr.HaveEggToPet());
        iconRedSoul.gameObject.SetActive(RedHintPointMgr.HaveSoleToEgg());
    }
    /// <summary>
    /// Comparison for List.Sort that puts higher quality first: qualities 3 and 1 return -1, so the
    /// quality-3 item comes before the quality-1 item. Equal qualities return 0, and List.Sort does
    /// not keep their bag order.
    /// </summary>
    int SortItem(UIItemData d1, UIItemData d2)
    {
        Item m1 = (Item)d1;
        Item m2 = (Item)d2;
        uint nQuality1 = DataManager.GetItemQuality(m1.GetItemId());
        uint nQuality2 = DataManager.GetItemQuality(m2.GetItemId());
        if (nQuality1 > nQuality2)
            return -1;
        else if (nQuality1 < nQuality2)
            return 1;
        return 0;
    }
    void PreparePetItemData()
    {
        // Without a hero or item storage the previous list is left untouched.
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
        {
            return;
        }

        m_bagPetItemList.Clear();

        // Scans bag capacity plus 20 slot indices; with a capacity of 60, indices 0 to 79 are
        // read, and empty slots are skipped.
        uint dwCapacity = Hero.MyHero.GetItemStorage().GetBagCapacity() + 20;
        for (uint i = 0; i < dwCapacity; ++i)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);

            if (item == null)
                continue;

            if (item.GetItemType() != 30)
                continue;

            if (item.m_pProto.subType == 99 || item.m_pProto.subType == 100)
            {
                m_bagPetItemList.Add(item);
            }
        }
    }

    void OnClickCoalesceEgg()
    {
        // Checks run in order: soul in stock, then money, then soul count against the recipe; the
        // first failure shows a message and stops.
        if (Hero.MyHero.GetItemStorage().GetItemCount(m_SoulItemId) == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000909));
            return;
        }

        // The money and count checks need the exchange row; if there is none, only the egg id
        // check below can stop the request.
        if (ItemPetExchange.mTemplateList1.TryGetValue(m_SoulItemId, out ItemPetExchange itemPetExchange))
        {
            uint moneyNum = (uint)Hero.MyHero.GetMoney(itemPetExchange.needMoneyType);
            if (moneyNum < itemPetExchange.needMoneyNum)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(40000076), DataManager.GetMoneyName(itemPetExchange.needMoneyType)));
                return;
            }
            uint itemCount = Hero.MyHero.GetItemStorage().GetItemCount(itemPetExchange.soulItemId);

            if (itemCount < itemPetExchange.soulItemNum)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000133));
                return;
            }
        }

        if (m_CompoundEggId != 0)
        {
            GameSession.Instance.m_ItemHandler.SendPetEgg(m_CompoundEggId);
        }
    }
    void OnClickCoalescePet()
    {
        if (Hero.MyHero.GetItemStorage().GetItemCount(m_ConsumeEggId) == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000909));
            return;
        }

        // Counts the owned pets whose isMount is 0; with 20 or more such pets, hatching is refused
        // before any cost check.
        List<UIItemData> Count = new List<UIItemData>();
        foreach (UIItemData md in Hero.MyHero.m_lstPetStruct.Values)
        {
            MountStruct data = (MountStruct)md;
            if (data.isMount == 0)
            {
                Count.Add(data);
            }
        }

        if (Count.Count >= 20)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000710));
            return;
        }

        if (ItemPetExchange.mTemplateList.TryGetValue(m_ConsumeEggId, out ItemPetExchange itemPetExchange))
        {
            uint moneyNum = (uint)Hero.MyHero.GetMoney(itemPetExchange.needMoneyType1);
            if (moneyNum < itemPetExchange.needMoneyNum1)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(40000076), DataManager.GetMoneyName(itemPetExchange.needMoneyType1)));
                return;
            }
            uint itemCount = Hero.MyHero.GetItemStorage().GetItemCount(itemPetExchange.needItemid);
            if (itemCount < itemPetExchange.needItemNum)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000133));
                return;
            }
        }

        if (m_ConsumeEggId != 0)
        {
            GameSession.Instance.m_ItemHandler.SendPetExchange(m_ConsumeEggId);
        }
    }
    /// <summary>
    /// Switching to the soul tab clears the selection, refreshes, scrolls the grid back to the top
    /// and then selects the first entry of the soul list, or shows the obtain hint when that list
    /// is empty.
    /// </summary>
    void OnClickBagSoul()
    {
        m_bshowEgg = false;
        ResetViewSet(true);
        Dirty();
        ResetViewPostion();
        if (m_bagPetSoulItemList.Count > 0)
        {
            SetCoalesceEggView(((Item)m_bagPetSoulItemList[0]).GetItemId());
        }
        else
        {
            m_Obtain.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Mirror of OnClickBagSoul for eggs, except that the obtain hint is always hidden, even with
    /// no eggs.
    /// </summary>
    void OnClickBagEgg()
    {
        m_bshowEgg = true;
        ResetViewSet(false);
        Dirty();
        ResetViewPostion();
        if (m_bagPetEggItemList.Count > 0)
        {
            SetCoalescePetView(((Item)m_bagPetEggItemList[0]).GetItemId());
        }
        m_Obtain.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sets both toggles, swaps the hatch and compound buttons, clears the result icon and cost
    /// grid and zeroes every stored id, so neither click handler can send a request from a previous
    /// selection.
    /// </summary>
    void ResetViewSet(bool isSoul)
    {
        AudioController.Play("ui_45");
        PtebagTog[0].value = isSoul;
        PtebagTog[1].value = !isSoul;

        hatchBtn.SetActive(!isSoul);
        coalesceBtn.SetActive(isSoul);

        m_HeChengSprite.spriteName = string.Empty;
        m_HeChengQualitySp.spriteName = "ZhuangBei(BaiZhuang)";
        m_ConsumeGrid.DataProvider = null;

        m_CompoundEggId = 0;
        m_ConsumeEggId = 0;
        m_SoulItemId = 0;
        m_PetItemId = 0;
        m_HeChengItemId = 0;
    }
    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_PetHatchBagView);
    }

    void ResetViewPostion()
    {
        // The scroll view is found by searching upward from scollView's object, and its position
        // is reset only if one is found.
        UIScrollView view = NGUITools.FindInParents<UIScrollView>(scollView.gameObject);
        if (view != null)
        {
            view.ResetPosition();
        }
    }

    public void SetCoalesceEggView(uint soulItemId)
    {
        // The matching grid slot is clicked after a delay by ExeChoose, while the cost grid and
        // result icon are filled right away below.
        StartCoroutine(ExeChoose(soulItemId));

        if (ItemPetExchange.mTemplateList1.TryGetValue(soulItemId, out ItemPetExchange itemPetExchange))
        {
            List<UIItemData> exchangeItemList = new List<UIItemData>();
            UIGameItemData MoneyItemData = new UIGameItemData();
            MoneyItemData.currencyType = (CurrencyType)itemPetExchange.needMoneyType;
            MoneyItemData.number = itemPetExchange.needMoneyNum;
            MoneyItemData.bConsume = true;
            exchangeItemList.Add(MoneyItemData);

            UIGameItemData materialItemData = new UIGameItemData();
            // The object created on the line above is replaced by the one from CreateGameItemData;
            // bConsume is then set on the replacement.
            materialItemData = Item.CreateGameItemData(itemPetExchange.soulItemId, itemPetExchange.soulItemNum);
            materialItemData.bConsume = true;
            exchangeItemList.Add(materialItemData);

            this.m_ConsumeGrid.DataProvider = exchangeItemList;
            if (ItemPrototype.mTemplateList.TryGetValue(itemPetExchange.eggId, out ItemPrototype itemProto))
            {
                m_HeChengSprite.atlas = IconSet.Instance.FindAtlasBySpriteId(itemProto.iconId);
                DataManager.GetIconPath(itemProto.iconId, m_HeChengSprite);                
                // The quality frame comes from the soul item's quality, whereas SetCoalescePetView
                // uses the resulting pet's quality.
                DataManager.GetItemQualitySprite(soulItemId, m_HeChengQualitySp);

                m_HeChengItemId = itemProto.itemId;
                m_Obtain.gameObject.SetActive(false);
            }

            m_CompoundEggId = itemPetExchange.eggId;
            m_SoulItemId = soulItemId;
        }
    }

    IEnumerator ExeChoose(uint itemId)
    {
        // Waits 0.4 seconds so the grid can rebuild from a preceding Dirty before slots are
        // searched.
        yield return new WaitForSeconds(0.4f);

        var slots = m_ItemGrird.GetComponentsInChildren<GameItemSlotTip>();
        for (int i = 0; i < slots.Length; i++)
        {
            // Only the first slot whose item id matches is clicked; if no slot matches, nothing is
            // selected.
            if (slots[i].Item.GetItemId() == itemId)
            {
                slots[i].OnClickItemNoTip();
                break;
            }
        }
    }

    public void SetCoalescePetView(uint eggItemId)
    {
        StartCoroutine(ExeChoose(eggItemId));
        if (ItemPetExchange.mTemplateList.TryGetValue(eggItemId, out ItemPetExchange itemPetExchange))
        {
            List<UIItemData> exchangeItemList = new List<UIItemData>();
            UIGameItemData MoneyItemData = new UIGameItemData();
            MoneyItemData.currencyType = (CurrencyType)(itemPetExchange.needMoneyType1);
            MoneyItemData.number = itemPetExchange.needMoneyNum1;
            MoneyItemData.bConsume = true;
            exchangeItemList.Add(MoneyItemData);

            UIGameItemData materialItemData = new UIGameItemData();
            materialItemData = Item.CreateGameItemData(itemPetExchange.needItemid, itemPetExchange.needItemNum);
            materialItemData.bConsume = true;
            exchangeItemList.Add(materialItemData);

            this.m_ConsumeGrid.DataProvider = exchangeItemList;
            // The result icon shows only the first entry of petId.
            if (ItemPrototype.mTemplateList.TryGetValue(itemPetExchange.petId[0], out ItemPrototype itemProto))
            {
                m_HeChengSprite.atlas = IconSet.Instance.FindAtlasBySpriteId(itemProto.iconId);
                DataManager.GetIconPath(itemProto.iconId, m_HeChengSprite);
                DataManager.GetQualitySprite(itemProto.quality, m_HeChengQualitySp);

                m_HeChengItemId = itemProto.itemId;
                m_Obtain.gameObject.SetActive(false);
            }
            // Unlike SetCoalesceEggView, the shown pet's id is not stored separately; only the egg
            // id is kept for the hatch request.
            m_ConsumeEggId = eggItemId;
        }
    }

    void OnClickShowTips()
    {
        if (m_HeChengItemId > 0)
        {
            GameTipItem itemTip = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
            UIGameItemData itemData = Item.CreateGameItemData(m_HeChengItemId, 1);
            itemTip.SetItem(itemData.pItem, (byte)GameTipItem.eShowButtonMode.eNone, true);
        }
        else
        {
            ItemGuideView itemGuid = MainUILayer.Instance.PushForm("ItemGuideView") as ItemGuideView;
            // With no result chosen, the guide view opens for the fixed id 301000.
            itemGuid.Show(301000);
        }
    }

}
