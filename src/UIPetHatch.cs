/*
 * Runs the mount egg hatching form and the model preview it opens after a hatch. On reset, the
 * form lists the bag's mount eggs whose mount the hero doesn't own yet, sorted by quality. Picking
 * an egg updates its icons and the hatching material needed. A hatch click checks the material
 * count, then sends an incubate request for the egg's slot. When the success event arrives, an
 * effect plays for one second, and then UIPetModel loads the hatched mount's model into a texture,
 * plays its idle clip and colours its name by quality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ZalleVik;

public class UIPetHatch : TableForm
{
    public UIItemGrid gridEgg;
    public UIItemGrid gridHatchNeed;
    public UISprite iconEgg;
    public UISprite iconEggQuality;

    public GameObject gbHatchSuc;

    public UIItemGrid gridHatchPet;

    public GameObject gbUIPetModel;

    public Item m_selectEgg = null;               
    public List<UIItemData> lsgEgg = new List<UIItemData>();

    public List<UIItemData> m_lstEggMateNeed = new List<UIItemData>();

    public UILabel lblNoegg;

    public GameObject gbSfxNewMount;

    public static UIPetHatch mInstance;

    public UIButton btnHatch;

    /// <summary>
    /// Material item id and count the selected egg needs. PrepraEggNeedData fills them in, and
    /// OnClickHatchEgg checks the bag against them.
    /// </summary>
    private uint m_MatIemId = 0;
    private uint m_MatNum = 0;

    //需要孵化材料
    private int m_eggNeedMateSelectIndex = 0;

    protected override void Awake()
    {
        base.Awake();
        UIPetHatch.mInstance = this;
        this.gridHatchNeed._OnSelect += new UIItemGrid.OnSelect(ChangeEggNeedMateSelect);

        this.gridEgg._OnSelect += new UIItemGrid.OnSelect(ChangeEggSelect);

        this.gbSfxNewMount.SetActive(false);
    }

    public void OnDestroy()
    {
        UIPetHatch.mInstance = null;
        // Removing a new delegate instance works because C# delegates compare equal by target and
        // method.
        this.gridHatchNeed._OnSelect -= new UIItemGrid.OnSelect(ChangeEggNeedMateSelect);
        this.gridEgg._OnSelect -= new UIItemGrid.OnSelect(ChangeEggSelect);
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // The name must match ShowNewMount, or a hatch effect pending when the form closes would
        // still show the model afterwards.
        this.CancelInvoke("ShowNewMount");
    }

    void OnClickMountHath()
    {
        this.m_selectEgg = null;
        this.Dirty(true);
    }

    protected override void OnReset()
    {
        base.OnReset();

        // This runs before the egg list is rebuilt, so the material need is computed from whatever
        // m_selectEgg holds at this point.
        this.ShowEggNeedMate();

        this.iconEgg.spriteName = string.Empty;
        this.iconEggQuality.spriteName = string.Empty;
        this.PrepareEggItemData();
    }

    public void CatchNext(MessageBox messageBox)
    {
        int npc = DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_CATCH);   //抓宠 
        ushort xx;
        Vector3 v;
        // A zero value in xx means no spawn point was found, so the hero is only sent walking when
        // a point exists.
        DataManager.Instance.GetEggSpawnPoint((uint)Hero.MyHero.Level, out v, out xx);
        if (xx != 0)
        {

            Hero.MyHero.AutoWayToPosition(xx, v, 0.5f);
        }

        MainUILayer.Instance.ClearFormUntilMain();
    }

    void OnClickHatchEgg()
    {
        // Without a selected egg there is no slot to send, so a message box is shown instead.
        if (m_selectEgg == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001025), true);
            return;
        }


        List<uint> slot = new List<uint>();
        slot.Add(m_selectEgg.GetSlot());

        uint count = Hero.MyHero.GetItemStorage().GetItemCount(m_MatIemId, false);
        // Too few materials opens the item guide for the material instead of sending the request.
        // For example, 3 in the bag against 5 needed opens the guide.
        if (count<m_MatNum)
        {
            ItemGuideView form = (ItemGuideView)MainUILayer.Instance.PushFormOne("ItemGuideView");
            form.Show(m_MatIemId);

            return;
        }

        GameSession.Instance.m_SpellHandler.SendEggIncubateMuti(1, 0, slot.ToArray());

        // The selection is cleared right after sending, so a second click before the list is
        // rebuilt hits the no-egg message.
        this.m_selectEgg = null;
    }

    //整理蛋数据
    public void PrepareEggItemData()
    {
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null) return;

        this.lsgEgg.Clear();

        // The scan covers the bag capacity plus 20 extra slot indices, and any empty slot is
        // skipped by the null check.
        uint row = Hero.MyHero.GetItemStorage().GetBagCapacity() + 20u;
        for (uint i = 0; i < row; i++)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);
            ItemEgg itemegg;
            if (item != null && 
                item.GetItemType() == 30 && 
                ItemEgg.mTemplateList.TryGetValue(item.GetItemId(), out itemegg) && 
                itemegg.isMount == 1)
            {

                bool hasMount = false;
                // The mount an egg yields comes from the egg group at index 4 of groupid. An egg
                // is listed only if no owned MountStruct has that mount id.
                uint mountId = Item_egg_group.GetEggGroup((uint)itemegg.groupid[4]).mountId;
                foreach (var petitem in Hero.MyHero.m_lstMountStruct)
                {
                    MountStruct mountstruct = ((MountStruct)((UIItemData)petitem.Value));
                    if (mountstruct.m_nMountId == mountId)
                    {
                        hasMount = true;
                    }
                }

                if (!hasMount)
                {
                    this.lsgEgg.Add((UIItemData)item);
                }
            }
        }

        // Sorted by quality, highest first, so selecting slot 0 picks the best egg.
        this.lsgEgg.Sort(LstSort);

        this.gridEgg.DataProvider = lsgEgg;

        this.gridEgg.SelectItemSlot(0);

        // The "no egg" label and the hatch button's enabled state both follow whether any egg
        // passed the filter.
        lblNoegg.gameObject.SetActive(lsgEgg.Count == 0);

        UnityHelper.SetBtn(btnHatch, lsgEgg.Count>0, string.Empty);
    }

    /// <summary>
    /// Compares by quality for a descending sort. Qualities 3 and 1 return -1, so the quality-3 egg
    /// comes first, and equal qualities return 0.
    /// </summary>
    public int LstSort(UIItemData ite, UIItemData ite1)
    {
        Item a = ((Item)ite);
        Item b = ((Item)ite1);

        int an = 0;
        int bn = 0;
        an += (int)a.GetQuality();
        bn += (int)b.GetQuality();

        if (an > bn)
        {
            return -1;
        }
        else if (an < bn)
        {
            return 1;
        }
        return 0;
    }

    void OnClickCloseHatchSucWnd()
    {
        this.gbHatchSuc.SetActive(false);
    }

    //准备孵化材料数据
    private void PrepraEggNeedData()
    {
        m_MatNum = 0;
        // The material id is taken from whichever template the dictionary enumerates first, so
        // every egg uses that same material item.
        foreach (var egg in ItemEgg.mTemplateList)
        {
            m_MatIemId = egg.Value.matitemid;
            break;
        }

        ItemEgg selectedEgg = null;
        // The count is the selected egg's matcount, or 0 when no egg is selected or its template
        // is missing. An egg with matcount 5 gives a need of 5.
        if (m_selectEgg != null && ItemEgg.mTemplateList.TryGetValue(m_selectEgg.GetItemId(), out selectedEgg))
        {
            m_MatNum += selectedEgg.matcount;
        }        

        m_lstEggMateNeed.Clear();

        // The need grid holds one entry at most, and it is left empty when no item data can be
        // built for the id and count.
        UIGameItemData needItem = Item.CreateGameItemData(m_MatIemId, m_MatNum);
        if (needItem != null)
        {
            needItem.bConsume = true;
            m_lstEggMateNeed.Add(needItem);
        }

        gridHatchNeed.DataProvider = m_lstEggMateNeed;
    }

    /// <summary>
    /// There is no yield here, so this is a plain method. PrepraEggNeedData runs as soon as it is
    /// called, and the null it returns is not an enumerator anyone can iterate.
    /// </summary>
    public IEnumerator ShowEggNeedMate()
    {
        PrepraEggNeedData();

        return null;
    }

    private void ChangeEggNeedMateSelect(UIItemSlot selected)
    {
        // Selections are ignored while the form is inactive. The index is only stored and isn't
        // read anywhere else here.
        if (this.gameObject.activeSelf)
        {
            if (selected != null)
                this.m_eggNeedMateSelectIndex = selected.nIndex;
        }
    }

    private void ChangeEggSelect(UIItemSlot selected)
    {
        // When the slot holds no Item, the icons are cleared but the previous material need stays
        // shown.
        if (this.gameObject.activeSelf)
        {
            if (selected != null)
            {
                this.m_selectEgg = selected.GetItemData<Item>();
                if (this.m_selectEgg != null)
                {
                    DataManager.GetItemIconPath(this.m_selectEgg.GetItemId(), this.iconEgg);
                    DataManager.GetItemQualitySprite(this.m_selectEgg.GetItemId(), this.iconEggQuality);

                    PrepraEggNeedData();
                }
                else
                {
                    this.iconEgg.spriteName = string.Empty;
                    this.iconEggQuality.spriteName = string.Empty;
                }
            }
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (this.gameObject.activeSelf == false)
            return;

        switch (args.Type)
        {
            // Events are ignored while the form is hidden, so a hatch that finishes then shows no
            // effect or model.
            case MPETypes.EGG_HALTH_SUC:
                {
                    this.gbSfxNewMount.SetActive(true);
                    // The model is shown once the effect has played a second; OnClose cancels the
                    // pending ShowNewMount.
                    this.Invoke("ShowNewMount", 1f);
                   //新手引导
                    Hero.MyHero.Controller.m_TutorialComponent.CheckTriggerCondition(EventTriggerType.RISING);
                }
                break;
        }
    }

    private void ShowNewMount()
    {
        this.gbSfxNewMount.SetActive(false);

        // The hatched pet is read from element 0 of the spell handler's hatch list, so the list
        // must be non-empty when this runs.
        UIGameItemData gameitemdata = (UIGameItemData)GameSession.Instance.m_SpellHandler.lstHatchPet[0];

        MountStruct mount = new MountStruct();
        // The preview is built from the hatched item's id alone, which serves as the mount id
        // here.
        mount.m_nMountId =  gameitemdata.pItem.GetItemId();

        this.gbUIPetModel.SetActive(true);
        UIPetModel model = this.gbUIPetModel.GetComponent<UIPetModel>();
        model.Show(mount);

        Dirty(true);
    }
}

public class UIPetModel : MonoBehaviour
{
    public UITexture m_tex_model;

    MountStruct m_selectmount = null;

    public UILabel lblMountName;

    public ItemPet m_mount = null;

    private GameObject bossGo;                    //Boss模型

    public void Show(MountStruct mount)
    {
        // A null mount, or an id with no ItemPet template, leaves the previous model and name as
        // they were.
        if (mount == null) return;

        m_selectmount = mount;

        if (!ItemPet.mTemplateList.TryGetValue(m_selectmount.m_nMountId, out m_mount))
        {
            return;
        }

        DrawBossModel(mount);

        {
            // Dividing by 100 gives the quality tier, so 305 becomes tier 3, which sets the name
            // colour.
            uint quality = m_selectmount.m_nQuality / 100;
            ItemPet pet = ItemPet.mTemplateList[m_selectmount.m_nMountId];
            lblMountName.text = String.Format("{0}", DataManager.GetItemName(pet.itemid));
            lblMountName.color = DataManager.GetItemQualityTextColor(quality);
        }
    }

    public void Show(item_pet_book mount)
    {

    }

    public void OnClickClose()
    {
        this.gameObject.SetActive(false);
        // The model is destroyed only when a mount is set. The panel itself is hidden in every
        // case.
        if (m_selectmount != null)
        {
            if (bossGo != null)
            {
                DestroyImmediate(bossGo);
                bossGo = null;
            }
            m_selectmount = null;
        }        
    }

    void Awake()
    {
        // The texture stays hidden until LoadFinished reports a loaded object, so a half-loaded
        // model is never shown.
        m_tex_model.gameObject.SetActive(false);
    }

    private void LoadFinished(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        if (obj != null)
        {
            GameObject tttObj = (GameObject)obj;

            NGUITools.SetLayer(tttObj, LayerMask.NameToLayer("EffectLayer"));
            m_tex_model.gameObject.SetActive(true);
        }
    }

    private void DrawBossModel(MountStruct mount)
    {
        if (mount == null)
            return;

        // Any earlier model is destroyed first, so only one preview object exists at a time.
        if (bossGo != null)
        {
            DestroyImmediate(bossGo);
            bossGo = null;
        }

        m_tex_model.gameObject.SetActive(false);

        ItemPrototype proto = null; ItemPrototype.mTemplateList.TryGetValue(mount.m_nMountId, out proto);
        // A missing prototype or an appearance of 0 leaves the texture hidden with no model.
        if (proto == null || proto.appearance == 0)
            return;
        string path = DataManager.GetAssetPathById(proto.appearance);

        bossGo = FormManager.DrawModel(this, m_tex_model, path, LoadFinished, -1);

        if (bossGo != null)
        {
            NGUITools.SetLayer(bossGo, LayerMask.NameToLayer("EffectLayer"));

            if  (m_tex_model.gameObject.GetComponent<PanelWithMouse>() == null)
                m_tex_model.gameObject.AddComponent<PanelWithMouse>();
            // Mouse handling targets the model's first child, so a loaded model without children
            // would throw here.
            m_tex_model.gameObject.GetComponent<PanelWithMouse>().target = bossGo.gameObject.transform.GetChild(0);

            {
                var animationslist = bossGo.GetComponentsInChildren<Animation>();

                // Only the first Animation component that has an "idle" clip is played. The others
                // are left as they are.
                for (int i = 0; i < animationslist.Length; i++)
                {
                    if (animationslist[i].GetClip("idle") != null)
                    {
                        animationslist[i].Play("idle", PlayMode.StopAll);
                        break;
                    }
                }
            }

            // The model is turned -80 degrees about the Y axis for its starting view.
            m_tex_model.gameObject.GetComponent<PanelWithMouse>().target.transform.localRotation = Quaternion.Euler(0, -80, 0);
        }
    }
}

/// <summary>
/// Holds three unsigned values as grid item data, and no code here reads or writes them.
/// </summary>
public class WeaponDecorateAttData : UIItemData 
{ 
    public uint attid;
    public uint attvalue;
    public uint valuePercent;
}
