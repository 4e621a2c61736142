/*
 * Builds and drives the item tooltip form. SetItem stores the item, the button mask and the sale
 * flag, then calls Dirty. OnReset then fills the header through ShowBase, which also fills the
 * comparison panel through ResetDiff. It runs the section builders that fit the item type, and
 * each visible section is appended to m_verticalLayerOut, which RefershScrollView stacks. The
 * static helpers sum an item's attributes into two rows of 15 values, indexed by calculation type
 * and then attribute id. Other helpers map item ids by player class and read [url=...] markup.
 * Click handlers act on m_Item and close the tip, and OnClose sets m_Item to null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZalleVik;

/// <summary>
/// All per-item state lives in m_Item, m_buttonMode, isCanSale and two GameObject lists. OnReset
/// rebuilds those lists each time, and the click handlers read the same fields afterwards.
/// </summary>
public class GameTipItem : Form
{
    /// <summary>
    /// The item being shown. It is null before SetItem and after OnClose, and OnReset then only
    /// hides sections. Message-box callbacks that run later must check it, as ConfirmEquipUp and
    /// ConfirmUseItem do.
    /// </summary>
    Item m_Item;

    public UIScrollView scollView;
    //名字后面的内容
    public UILabel lvlItemName;
    public UILabel lvlItemPrefixName;
    public UISprite itemQuality;
    public UISprite itemSprite;

    public UILabel lblFight;
    public UISprite spFightBg;

    //绑定后者消耗品
    public UILabel lvlBind;
    public UILabel equipProfession;
    public UILabel textLimitProfession;
    /// <summary>
    /// Header labels filled by ShowBase. Index 0 holds the level requirement, 1 the equip part or
    /// item type, 2 the class limit or sell price, and 3 the strengthen level. ShowBase then lays
    /// them out left to right.
    /// </summary>
    public UILabel[] lblitembaseinfo;

    //资质
    public GameObject attrQualityObj;
    public UILabel attrQualityName;
    public GameObject attrSpecialGameobject;
    public UIItemGrid attrSpecialGrid;

    public GameObject baseAttrGameObject;
    public UIItemGrid baseAttrGrid;

    public GameObject gemGameObject;
    public UIItemGrid GemBaseAttrGrid;

    public GameObject starGameObject;
    public UIItemGrid starAttrGrid;

    public GameObject soulGameObject;
    public UIItemGrid soulActiveAttrGrid;
    public UILabel soulActiveNeed;
    public UILabel soulTitle;

    public GameObject boxDesGameObject;
    public UIItemGrid boxGrid;
    public UILabel boxDesc;

    /// <summary>
    /// Three description rows. ShowDesc writes rows 0 and 2, skips row 1, and hides any row whose
    /// text is empty.
    /// </summary>
    public GameObject[] descGameObject = new GameObject[3];
    public UILabel[] lblDesc = new UILabel[3];

    public GameObject adornButton;
    public GameObject strengthButton;
    public GameObject showButton;
    public GameObject recoveryButton;
    public GameObject butMake;

    public GameObject btnMore;

    /// <summary>
    /// Root of the comparison panel. ResetDiff turns it on only when a worn item in the same part
    /// can be compared.
    /// </summary>
    public GameObject gbDiff;

    public UIScrollView diffScroll;
    public UILabel lblFightDiff;

    public GameObject baseDiffGameObject;
    public UIItemGrid baseDiffGrid;

    public GameObject specialDiffGameObject;
    public UIItemGrid specialDiffGrid;

    public GameObject starDiffGameObject;
    public UIItemGrid starDiffGrid;

    public GameObject gemDiffGameObject;
    public UIItemGrid gemDiffGrid;

    public GameObject lblNoDiff;
    public UILabel lblSpecialAttrTitle;

    public UILabel lblAttrDiffName;

    /// <summary>
    /// Vertical spacing passed to UnityHelper.UIGameObjectSort, both for the main section stack and
    /// for the comparison stack.
    /// </summary>
    public int layOutInv = 5;
    /// <summary>
    /// Third condition for offering recoveryButton, next to the prototype's sale flag and
    /// isCanSale.
    /// </summary>
    public bool bShowDelBtn = true;

    public List<UIItemData> m_PetItemData = new List<UIItemData>();

    /// <summary>
    /// Tip backgrounds; SetLayout resizes them for the compact or the full frame.
    /// </summary>
    public UISprite bk;
    public UISprite bk1;
    public GameObject gbtips;

    //在ScrollView中的属性界面
    List<GameObject> m_verticalLayerOut = new List<GameObject>();

    //显示按钮的模式,默认是显示所有按钮
    byte m_buttonMode = (byte)eShowButtonMode.eAll;

    /// <summary>
    /// Set by SetItem. When false, recoveryButton stays hidden even for a sellable prototype.
    /// </summary>
    bool isCanSale = true;

    //当前所有按钮
    List<GameObject> m_lstActiveBut = new List<GameObject>();

    /// <summary>
    /// Repositioned after button visibility changes. OnReset tolerates it being null, but
    /// OnClickMore calls it without a check.
    /// </summary>
    public UIGrid buttonGrid;

    /// <summary>
    /// Bit flags tested with &amp; in ShowButton. eAll is 0x07 and passes both the show and the
    /// equip checks. eNone is 0x20, shares no bit with them, and so suppresses every mode-gated
    /// button.
    /// </summary>
    public enum eShowButtonMode : int
    {
        eSellButton = 0x01,
        eShowButton = 0x02,
        eEquipButton = 0x04,
        eAll = eSellButton | eShowButton | eEquipButton,
        eNone = 0x20,
    }

    /// <summary>
    /// Read-only access to the shown item; OnClickUse hands it to BatchUseForm.
    /// </summary>
    public Item Item
    {
        get
        {
            return m_Item;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Only stores the item and options and marks the form dirty; the sections are built later in
    /// OnReset. buttonMode is a byte mask of eShowButtonMode values.
    /// </summary>
    public void SetItem(Item pItem, byte buttonMode = (byte)eShowButtonMode.eAll, bool pIsCanSale = true)
    {
        m_Item = pItem;
        m_buttonMode = buttonMode;
        isCanSale = pIsCanSale;
        Dirty(true);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GAMETIP;
    }

    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    /// <summary>
    /// Resets gbtips to its normal offset. SetLayout's compact layout moves it down to y -107, and
    /// the full layout never moves it back.
    /// </summary>
    protected override void OnOpen()
    {
        this.gbtips.transform.localPosition = new Vector3(72f, 0f, 0f);
        base.OnOpen();
    }

    /// <summary>
    /// m_Item is cleared after base.OnClose. Later OnReset calls then take the null branch, and
    /// pending confirmation callbacks skip their action.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        m_Item = null;
    }

    //计算物品本身基础属性
    public static uint[] GetItemBaseAttrs(Item it)
    {
        // Fifteen slots, one per attribute id, filled by BuilderBaseAttr through ref. ResetDiff
        // compares two of these arrays slot by slot, so both must have this length.
        uint[] itemBaseAttr = new uint[15];
        it.BuilderBaseAttr(ref itemBaseAttr);
        return itemBaseAttr;
    }

    //计算物品本身的资质属性
    public static uint[][] GetItemSpecialAttrs(Item it)
    {
        //第一维表示加法和乘法
        //第二维表示属性id
        uint[][] itSpecialAttr = new uint[][] { new uint[15], new uint[15] };

        // Sums every quality source type from TYPE_QUALITY_ATT to TYPE_QUALITY_ATT_TUZHI_EX3
        // inclusive, skipping keys the item lacks. calType must be 0 or 1 and attrid below 15,
        // otherwise the array index throws IndexOutOfRangeException.
        for (Item.SOURCE_TYPE i = Item.SOURCE_TYPE.TYPE_QUALITY_ATT; i <= Item.SOURCE_TYPE.TYPE_QUALITY_ATT_TUZHI_EX3; ++i)
        {
            Item.ItemActiveAttr _ItemActiveAttr;
            if (it.m_ItemActiveAttr.TryGetValue(i, out _ItemActiveAttr))
            {
                // Several sources with the same calType and attrid add up in one cell. For
                // example, two attack entries of 10 and 15 give 25.
                itSpecialAttr[_ItemActiveAttr.calType][_ItemActiveAttr.attrid] += _ItemActiveAttr.attrvalue;
            }
        }
        return itSpecialAttr;
    }
    //计算宝石属性
    public static uint[][] GetItemGemAttrs(Item it)
    {
        uint[][] itGemAttr = new uint[][] { new uint[15], new uint[15] };
        // Walks every gem socket. A zero id marks an empty socket, and ids missing from
        // ItemGem.mTemplateList are ignored.
        for (int i = 0; i < ItemEquip.EQUIP_MAX_GEM_COUNT; ++i)
        {
            if (it.m_gemId[i] != 0)
            {
                ItemGem gem;
                if (ItemGem.mTemplateList.TryGetValue(it.m_gemId[i], out gem))
                {
                    uint gemValue;
                    // calType 0 values are added as stored. Other values are divided by 100 and
                    // rounded with Mathf.RoundToInt, so 1234 becomes 12.
                    if (gem.calType == 0)
                    {
                        gemValue = gem.attrivalue;
                    }
                    else
                    {
                        gemValue = (uint)Mathf.RoundToInt(gem.attrivalue / 100.0f);
                    }
                    itGemAttr[gem.calType][gem.attrid] += gemValue;
                }
            }
        }
        return itGemAttr;
    }

    //计算星级属性
    public static uint[][] GetItemStarAttrs(Item it)
    {
        uint[][] itStarAttr = new uint[][] { new uint[15], new uint[15] };
        // Star slots are the source types from TYPE_STAR through TYPE_STAR_END. A slot counts only
        // once m_currStarActiveLevel reaches its number, so at level 3 only slots numbered 3 or
        // less add up.
        for (int i = (int)Item.SOURCE_TYPE.TYPE_STAR; i <= (int)Item.SOURCE_TYPE.TYPE_STAR_END; ++i)
        {
            Item.ItemActiveAttr _ItemActiveAttr;
            if (it.m_ItemActiveAttr.TryGetValue((Item.SOURCE_TYPE)i, out _ItemActiveAttr)
                && (1 + it.m_currStarActiveLevel - 1) >= i)
            {
                itStarAttr[_ItemActiveAttr.calType][_ItemActiveAttr.attrid] += _ItemActiveAttr.attrvalue;
            }
        }
        return itStarAttr;
    }

    //根据职业得到基础的职业(0,5,10)
    public static uint GetBaseNumByClass(PlayerClass pClassId)
    {
        // Finds the smallest i for which 1 << i is not below the class value, which is the bit
        // position of a single-bit class: 1 gives 0, 8 gives 3 and 16 gives 4. Positions up to 3
        // are returned unchanged, and higher ones become (i - 4) / 3, so 16 gives 0 and 128 gives
        // 1.
        uint i = 0;
        for (; (1 << (int)i) < (int)pClassId; ++i)
        {
        }
        return i > 3 ? (i - 4) / 3 : i;
    }

    //根据职业得到基础的职业（0,3）
    public static uint GetAdvanceNumByClass(PlayerClass pClassId)
    {
        // Uses the same bit-position search as GetBaseNumByClass. Positions up to 3 give 0 and
        // higher ones give i - 4, so 64 (position 6) gives 2.
        uint i = 0;
        for (; (1 << (int)i) < (int)pClassId; ++i)
        {
        }
        return i > 3 ? i - 4 : 0;
    }

    //根据职业计算物品id，目前只有时装计算
    public static uint GetItemIdByBase(ItemPrototype item, PlayerClass pClass)
    {
        // A null prototype yields item id 0.
        if (item == null)
        {
            return 0;
        }

        uint newItemId = item.itemId;
        if (item.type == (uint)ItemDef.ITEM_TYPE.EQUIP)
        {
            // Equip ids below 10023000 step by 5000 per base number, and higher ids step by 3000
            // per advance number. For example, 10010000 with base number 2 becomes 10020000.
            if (item.itemId < 10023000)
            {
                newItemId = item.itemId + 5000 * GetBaseNumByClass(pClass);
            }
            else
            {
                newItemId = item.itemId + 3000 * GetAdvanceNumByClass(pClass);
            }
        }
        else if (item.type == (uint)ItemDef.ITEM_TYPE.ENCHANT)
        {
            // Among enchant items only mount cards are shifted, by 2000 per base number. Every
            // other type keeps its own id.
            if (item.subType == (uint)ItemDef.ITEM_SUBTYPE.MOUNTS_CARD)
            {
                newItemId = item.itemId + 2000 * GetBaseNumByClass(pClass);
            }
        }

        return newItemId;
    }


    //计算徽章属性
    public static uint[][] GetItemBadgeAttrs(Item it)
    {
        uint[][] itBadgeAttr = new uint[][] { new uint[15], new uint[15] };
        // Non-badge items return two rows of zeros.
        if (it.m_pProto.subType == (uint)ItemDef.ITEM_SUBTYPE.BADGE_ATT ||
            it.m_pProto.subType == (uint)ItemDef.ITEM_SUBTYPE.BADGE_CRI ||
            it.m_pProto.subType == (uint)ItemDef.ITEM_SUBTYPE.BADGE_FIRE)
        {
            // Source types from TYPE_BADGE up to 31 are all treated as badge slots and summed like
            // the quality attributes.
            for (Item.SOURCE_TYPE i = Item.SOURCE_TYPE.TYPE_BADGE; (int)i < 32; ++i)
            {
                Item.ItemActiveAttr _ItemActiveAttr;
                if (it.m_ItemActiveAttr.TryGetValue(i, out _ItemActiveAttr))
                {
                    itBadgeAttr[_ItemActiveAttr.calType][_ItemActiveAttr.attrid] += _ItemActiveAttr.attrvalue;
                }
            }
        }

        return itBadgeAttr;
    }

    public static string GetUrlAtCharacterIndex(string mText, int characterIndex)
    {
        // The bound keeps characterIndex + 4 inside the string for the "[url=" test. An index of
        // -1, or one within the last six characters, returns null.
        if (characterIndex != -1 && characterIndex < mText.Length - 6)
        {
            int linkStart;

            // If the index sits on an opening "[url=", that position is used directly. Otherwise
            // LastIndexOf finds the nearest one at or before the index.
            if (mText[characterIndex] == '[' &&
                mText[characterIndex + 1] == 'u' &&
                mText[characterIndex + 2] == 'r' &&
                mText[characterIndex + 3] == 'l' &&
                mText[characterIndex + 4] == '=')
            {
                linkStart = characterIndex;
            }
            else
            {
                linkStart = mText.LastIndexOf("[url=", characterIndex);
            }

            if (linkStart == -1) return null;

            // Skip past "[url="
            linkStart += 5;

            // The url value runs up to the first ']' after "[url=". For
            // "[url=12][FF]Sword[-][/url]" read from index 0, that value is "12".
            int linkEnd = mText.IndexOf("]", linkStart);
            if (linkEnd == -1) return null;

            int urlEnd = mText.IndexOf("[/url]", linkEnd);
            // The value is returned only when no "[/url]" follows or the index is not past it. An
            // index beyond a closed link therefore gives null.
            return (urlEnd == -1 || characterIndex <= urlEnd) ? mText.Substring(linkStart, linkEnd - linkStart) : null;
        }
        return null;
    }

    public static string GetNameAfterUrlAtCharacterIndex(string mText, int characterIndex)
    {
        // Same bounds rule as GetUrlAtCharacterIndex, but returns the link's visible name instead
        // of its url value.
        if (characterIndex != -1 && characterIndex < mText.Length - 6)
        {
            int linkStart;

            if (mText[characterIndex] == '[' &&
                mText[characterIndex + 1] == 'u' &&
                mText[characterIndex + 2] == 'r' &&
                mText[characterIndex + 3] == 'l' &&
                mText[characterIndex + 4] == '=')
            {
                linkStart = characterIndex;
            }
            else
            {
                linkStart = mText.LastIndexOf("[url=", characterIndex);
            }

            if (linkStart == -1) return null;

            // Skips two ']' characters: the one closing "[url=...]" and the one closing the colour
            // tag after it.
            linkStart = mText.IndexOf("]", linkStart) + 1;
            linkStart = mText.IndexOf("]", linkStart) + 1;

            int linkEnd;
            // A bracketed name, as in OnShow's "[url=12][FF][Sword][-][/url]", is read inside
            // those brackets and gives "Sword". An unbracketed name, as in
            // "[url=12][FF]Sword[-][/url]", is read up to the next '[' and also gives "Sword".
            if (mText[linkStart] == '[')
            {
                linkStart++;
                linkEnd = linkEnd = mText.IndexOf("]", linkStart);
            }
            else
            {
                linkEnd = mText.IndexOf("[", linkStart);
            }

            if (linkEnd == -1) return null;

            // Same closing-tag rule as GetUrlAtCharacterIndex: a name is only returned while the
            // index is not past the matching "[/url]".
            int urlEnd = mText.IndexOf("[/url]", linkEnd);
            return (urlEnd == -1 || characterIndex <= urlEnd) ? mText.Substring(linkStart, linkEnd - linkStart) : null;
        }
        return null;
    }

    /// <summary>
    /// Rebuilds a description so that each [url=...]...[/url] span whose url starts with "openform"
    /// is wrapped in a colour tag. Text outside spans is copied as it is, and spans with any other
    /// url are left out of the result.
    /// </summary>
    public static string ReCreateGetDesc(string getstr)
    {
        string colorStart = "[url=";
        string colorEnd = "[/url]";

        string finalstr = string.Empty;
        int nextTagLeftIndex = 0;
        int nextTagRightIndex = 0;
        // nextTagRightIndex marks where copying resumes, just past the last handled "[/url]".
        while (nextTagLeftIndex != -1 && nextTagRightIndex < getstr.Length)
        {
            nextTagLeftIndex = getstr.IndexOf(colorStart, nextTagRightIndex);

            if (nextTagLeftIndex == -1)
            {
                break;
            }

            finalstr += getstr.Substring(nextTagRightIndex, nextTagLeftIndex - nextTagRightIndex);

            if (getstr.IndexOf(colorEnd, nextTagLeftIndex) == -1)
            {
                break;
            }

            nextTagRightIndex = getstr.IndexOf(colorEnd, nextTagLeftIndex);
            // 6 is the length of "[/url]", so copying resumes right after the closing tag.
            nextTagRightIndex += 6;

            string formText = GetUrlAtCharacterIndex(getstr, nextTagLeftIndex);

            if (!string.IsNullOrEmpty(formText))
            {
                
                // The url is read as openform_<level>. forms[1] must parse as an int, or int.Parse
                // throws, and a url with no '_' fails on the index.
                if (formText.IndexOf("openform") == 0)
                {
                    string[] forms = formText.Split(new char[] { '_' });

                    string colorText = "32CD32";
                    string levelText = string.Empty;

                    // Heroes below the level get grey 808080 plus a level note from string
                    // 520000045, and others get green 32CD32. For example, at level 20
                    // "a[url=openform_30]Go[/url]b" becomes
                    // "a[808080][url=openform_30]Go[/url][-]", then the note, then "b".
                    if (Hero.MyHero.Level < int.Parse(forms[1]))
                    {
                        colorText = "808080";
                        levelText = string.Format(DataManager.GetStringLangById(520000045), forms[1]);
                    }

                    finalstr += string.Format("[{0}]{1}[-]{2}", colorText, getstr.Substring(nextTagLeftIndex, nextTagRightIndex - nextTagLeftIndex), levelText);
                }
            }
        }
        // Appends whatever follows the last handled span.
        finalstr += getstr.Substring(nextTagRightIndex, getstr.Length - nextTagRightIndex);
        return finalstr;
    }

    /// <summary>
    /// Fills m_lstActiveBut with the buttons it turns on. adornButton is set up here but kept out
    /// of that list, so CheckButton and OnClickMore never hide it. Items in Hero.PREBUY_PET_SLOT
    /// get no buttons from here.
    /// </summary>
    void ShowButton()
    {

        m_lstActiveBut.Clear();
        if (m_Item.GetSlot() != Hero.PREBUY_PET_SLOT)
        {

            // Equip-mode buttons need the eEquipButton bit and are never offered for the gold
            // slot. adornButton shows when the item can be equipped or used.
            if ((m_buttonMode & (byte)eShowButtonMode.eEquipButton) != 0
                && m_Item.GetSlot() != ItemDef.ITEMBAG_GOLD_SLOT)
            {
                NGUITools.SetActive(adornButton, (m_Item.CanEquip() || m_Item.CanUse()));
                UILabel btnlable = adornButton.GetComponentInChildren<UILabel>();
                if (btnlable != null)
                {
                    if (m_Item.CanEquip()){
                        // The equip label depends on the stored slot: slots below
                        // ItemStorage.ITEM_BAG_SLOT get string 520000044, and all others get
                        // 520000043.
                        if (m_Item.GetSlot() < ItemStorage.ITEM_BAG_SLOT)
                        {
                            btnlable.text = DataManager.GetStringLangById(520000044);
                        }
                        else
                        {
                            btnlable.text = DataManager.GetStringLangById(520000043);
                        }

                        // Badges and wings get no strengthen button, and for every other item the
                        // button also needs CheckCanEnter(2, false).
                        if (m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.BADGE_ATT &&
               m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.BADGE_CRI &&
               m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.BADGE_FIRE &&
                m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.WING &&
                           UnityHelper.CheckCanEnter(2, false))
                        {
                            NGUITools.SetActive(strengthButton, true);
                            m_lstActiveBut.Add(strengthButton);
                        }
                    }
                    else if (m_Item.CanUse()){
                        btnlable.text = DataManager.GetStringLangById(520000042);
                    }
                }
            }

            if ((m_buttonMode & (byte)eShowButtonMode.eShowButton) != 0)
            {
                NGUITools.SetActive(showButton, true);
                m_lstActiveBut.Add(showButton);
                // recoveryButton needs all three conditions: a prototype with sale == 1, isCanSale
                // and bShowDelBtn.
                if (m_Item.m_pProto.sale == 1 && isCanSale && bShowDelBtn)
                {
                    NGUITools.SetActive(recoveryButton, true);
                    m_lstActiveBut.Add(recoveryButton);
                }
            }

            // The empty branch keeps the make button hidden for INSTANCE_UPDATE_EXRES enchant
            // items while CheckCanEnter(117, false) fails. Otherwise the button appears whenever
            // the prototype has a makeGuidId.
            if (m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.ENCHANT
                && m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.INSTANCE_UPDATE_EXRES
                && !UnityHelper.CheckCanEnter(117, false))
            {
            }
            else if (m_Item.m_pProto.makeGuidId != 0)
            {
                butMake.gameObject.SetActive(true);
                m_lstActiveBut.Add(butMake);
            }
        }
    }

    /// <summary>
    /// Fills the comparison panel with the differences between m_Item and the item stored under its
    /// equip part. The panel stays hidden when showDiff is false, nothing is stored there, or the
    /// stored item is fashion.
    /// </summary>
    void ResetDiff(bool showDiff)
    {
        if (showDiff)
        {
            //展示对比 需要当前
            Item itemCurEquip = Hero.MyHero.GetItemStorage().GetItem(m_Item.GetEquip().part);
            // The worn item is looked up with the equip part number used as the storage slot id.
            if (itemCurEquip != null && itemCurEquip.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.FASHION)
            {
                gbDiff.SetActive(true);

                //战力
                int itemTestfight = (int)m_Item.GetFighting();
                int itemCurfight = (int)itemCurEquip.GetFighting();
                // Fighting-power difference: zero is white, positive is green with a '+', and
                // negative is red. For example, 1200 against 1000 shows +200 in green.
                if (itemTestfight - itemCurfight == 0)
                {
                    lblFightDiff.text = "0";
                    lblFightDiff.color = Color.white;
                }
                else if (itemTestfight - itemCurfight > 0)
                {
                    lblFightDiff.text = "+" + (itemTestfight - itemCurfight).ToString();
                    lblFightDiff.color = Color.green;
                }
                else
                {
                    lblFightDiff.text = (itemTestfight - itemCurfight).ToString();
                    lblFightDiff.color = Color.red;
                }

                List<GameObject> layOutList = new List<GameObject>();

                //基础属性
                uint[] toCompareItemBase = GetItemBaseAttrs(m_Item);
                uint[] curWearEquipBase = GetItemBaseAttrs(itemCurEquip);
                List<UIItemData> _DiffBase = new List<UIItemData>();
                for (int i = 0; i < toCompareItemBase.Length; ++i)
                {
                    // The uint subtraction wraps, and the int cast turns it back into a signed
                    // difference. For example, 3 - 5 gives 4294967294, which casts to -2.
                    int diffValue = (int)(toCompareItemBase[i] - curWearEquipBase[i]);
                    if (diffValue != 0)
                    {
                        AttrRandPair a = new AttrRandPair();
                        a.id = (uint)i;
                        a.curVal = diffValue;
                        _DiffBase.Add(a);
                    }
                }

                // Each comparison section is shown only when at least one difference is non-zero,
                // and it is then queued in layOutList for stacking.
                if (_DiffBase.Count > 0)
                {
                    baseDiffGameObject.SetActive(true);
                    baseDiffGrid.DataProvider = _DiffBase;
                    layOutList.Add(baseDiffGameObject);
                }
                else
                {
                    baseDiffGameObject.SetActive(false);
                }

                uint[][] toCompareItemSpecial, curWearEquipSpecial;

                // Badges compare badge-slot attributes and other equipment compares quality
                // attributes, with the section title chosen to match.
                if (m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_ATT ||
                 m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_CRI ||
                 m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_FIRE)
                {
                    toCompareItemSpecial = GetItemBadgeAttrs(m_Item);
                    curWearEquipSpecial = GetItemBadgeAttrs(itemCurEquip);
                    lblAttrDiffName.text = DataManager.GetStringLangById(520000036);//徽章属性
                }
                else
                {
                    toCompareItemSpecial = GetItemSpecialAttrs(m_Item);
                    curWearEquipSpecial = GetItemSpecialAttrs(itemCurEquip);
                    lblAttrDiffName.text = DataManager.GetStringLangById(520000035);//资质属性
                }

                //资质属性
                List<UIItemData> _DiffSpecial = new List<UIItemData>(); 
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < 15; ++j)
                    {
                        int diffValue = (int)(toCompareItemSpecial[i][j] - curWearEquipSpecial[i][j]);
                        if (diffValue != 0)
                        {
                            AttrRandPair a = new AttrRandPair();
                            a.id = (uint)j;
                            a.curVal = diffValue;
                            // Entries from row 1 of the helper arrays are flagged isadd, and
                            // entries from row 0 are not.
                            a.isadd = (i != 0);
                            _DiffSpecial.Add(a);
                        }
                    }
                }

                if (_DiffSpecial.Count > 0)
                {
                    specialDiffGameObject.SetActive(true);
                    specialDiffGrid.DataProvider = _DiffSpecial;
                    layOutList.Add(specialDiffGameObject);
                }
                else
                {
                    specialDiffGameObject.SetActive(false);
                }

                //星级属性
                uint[][] toCompareItemStar = GetItemStarAttrs(m_Item);
                uint[][] curWearEquipStar = GetItemStarAttrs(itemCurEquip);
                List<UIItemData> _DiffStar = new List<UIItemData>(); 
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < 15; ++j)
                    {
                        int diffValue = (int)(toCompareItemStar[i][j] - curWearEquipStar[i][j]);
                        if (diffValue != 0)
                        {
                            AttrRandPair a = new AttrRandPair();
                            a.id = (uint)j;
                            a.curVal = diffValue;
                            a.isadd = (i != 0);
                            _DiffStar.Add(a);
                        }
                    }
                }

                if (_DiffStar.Count > 0)
                {
                    starDiffGameObject.SetActive(true);
                    starDiffGrid.DataProvider = _DiffStar;
                    layOutList.Add(starDiffGameObject);
                }
                else
                {
                    starDiffGameObject.SetActive(false);
                }

                //宝石属性
                uint[][] toCompareItemGem = GetItemGemAttrs(m_Item);
                uint[][] curWearEquipGem = GetItemGemAttrs(itemCurEquip);
                List<UIItemData> _DiffGem = new List<UIItemData>();
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < 15; ++j)
                    {
                        int diffValue = (int)(toCompareItemGem[i][j] - curWearEquipGem[i][j]);
                        if (diffValue != 0)
                        {
                            AttrRandPair a = new AttrRandPair();
                            a.id = (uint)j;
                            a.curVal = diffValue;
                            a.isadd = (i != 0);
                            _DiffGem.Add(a);
                        }
                    }
                }

                if (_DiffGem.Count > 0)
                {
                    gemDiffGameObject.SetActive(true);
                    gemDiffGrid.DataProvider = _DiffGem;
                    layOutList.Add(gemDiffGameObject);
                }
                else
                {
                    gemDiffGameObject.SetActive(false);
                }

                // Shown sections are stacked from (-100, 256) with layOutInv spacing. When there
                // are no differences, lblNoDiff is shown instead.
                if (layOutList.Count > 0)
                {
                    UnityHelper.UIGameObjectSort(layOutList, new Vector3(-100, 256, 0), layOutInv);
                    lblNoDiff.SetActive(false);
                    diffScroll.ResetPosition();
                }
                else
                {
                    lblNoDiff.SetActive(true);
                }
            }
            else
            {
                gbDiff.SetActive(false);
            }
        }
        else
        {
            gbDiff.SetActive(false);

        }
    }
    /// <summary>
    /// Fills the header. Through needShowCurDiff it also decides whether ResetDiff shows the
    /// comparison: only for equipment the hero's class may use, not yet equipped and not in the
    /// prebuy slot.
    /// </summary>
    void ShowBase()
    {
        lvlItemName.text = m_Item.GetName();

        //规定职业 equipProfession
        equipProfession.text = string.Empty;
        if (m_Item.m_pProto.heroTypeLimit != 0)
        {
            // HERO_SEX_MODEL_COUNT serves as a bit mask on the class limit. A non-zero masked
            // value is the HeroCreateInfo key, otherwise the full heroTypeLimit is used, and a key
            // missing from the table leaves the text empty.
            uint modelCount = (uint)HeroDef.HERO_SEX_MODEL_COUNT & m_Item.GetHeroTypeLimit();
            HeroCreateInfo mHeroCreateInfo;
            if (modelCount != 0)
            {
                if (HeroCreateInfo.mTemplateList.TryGetValue(modelCount, out mHeroCreateInfo))
                {
                    equipProfession.text = DataManager.GetStringLangById(mHeroCreateInfo.nameid);
                }
            }
            else
            {
                if (HeroCreateInfo.mTemplateList.TryGetValue(m_Item.m_pProto.heroTypeLimit, out mHeroCreateInfo))
                {
                    equipProfession.text = DataManager.GetStringLangById(mHeroCreateInfo.nameid);
                }
            }
        }

        // Toggles the prefix label's parent; a zero prefix id hides the whole row.
        if (m_Item.m_PrefixNameId != 0)
        {
            NGUITools.SetActive(lvlItemPrefixName.transform.parent.gameObject, true);
            lvlItemPrefixName.text = DataManager.GetEquipPrefixName(m_Item.m_PrefixNameId);
        }
        else
        {
            NGUITools.SetActive(lvlItemPrefixName.transform.parent.gameObject, false);
        }

        // Timed items get their expiry date, formatted with ToShortDateString, appended to the
        // name.
        if (m_Item.m_iExpiration != 0) //时效性道具
        {
            lvlItemName.text += string.Format(DataManager.GetStringLangById(520000041), UnityHelper.GetTime(m_Item.m_iExpiration.ToString()).ToShortDateString());
        }

        DataManager.GetIconPath(m_Item.m_pProto.iconId, itemSprite, true);
        DataManager.GetItemQualitySprite(m_Item.m_pProto.itemId, itemQuality);

        bool needShowCurDiff = false;

        if (m_Item.GetEquip() != null)
        {

            // For equipment, label 1 names the equip part and label 2 the class limit, using the
            // same masked-or-full rule as equipProfession.
            lblitembaseinfo[1].text = DataManager.GetEquipPartName((ItemEquip.EQUIP_PART)m_Item.GetEquip().part);

            uint heroModelLimit = (uint)HeroDef.HERO_SEX_MODEL_COUNT & m_Item.GetHeroTypeLimit();
            lblitembaseinfo[2].text = DataManager.GetStringLangById(520000040);
            lblitembaseinfo[2].text = (heroModelLimit & (uint)HeroDef.HERO_SEX_MODEL_COUNT) != 0 ?
                DataManager.GetPlayerClassById(heroModelLimit & (uint)HeroDef.HERO_SEX_MODEL_COUNT)
                : DataManager.GetPlayerClassById(m_Item.GetHeroTypeLimit());
            // The label turns red when the item has a class limit sharing no bit with the hero's
            // class. Otherwise it is green, and the comparison is enabled for unequipped items
            // outside the prebuy slot.
            if (m_Item.GetHeroTypeLimit() != 0 && (m_Item.GetHeroTypeLimit() & (uint)Hero.MyHero.Class) == 0)

            {
                lblitembaseinfo[2].color = Color.red;
            }
            else
            {
                lblitembaseinfo[2].color = Color.green;
                if (!m_Item.IsEquiped()
                    && m_Item.GetSlot() != Hero.PREBUY_PET_SLOT)
                {
                    //此物品未装备
                    needShowCurDiff = true;
                }
            }

            NGUITools.SetActive(attrQualityObj, true);
            // Quality n uses string id 97102006 + n - 1, so quality 1 reads string 97102006.
            attrQualityName.text = DataManager.GetStringLangById((uint)(97102006 + m_Item.m_pProto.quality - 1));

            //时装无资质
            if (m_Item.m_pProto.type == (uint)ItemDef.ITEM_TYPE.EQUIP
                && m_Item.m_pProto.subType == (uint)ItemDef.ITEM_SUBTYPE.FASHION)
            {
                attrQualityName.text = string.Empty;
            }

            // An empty quality text, whether from fashion or from the lookup, hides the block.
            // Otherwise the parent UIGrid is repositioned to account for it.
            if (attrQualityName.text == string.Empty)
            {
                NGUITools.SetActive(attrQualityObj, false);
            }
            else
            {
                UIGrid grid = attrQualityObj.GetComponentInParent<UIGrid>();
                if (grid != null)
                {
                    grid.Reposition();
                }
            }

            if (m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.WING)
            {
                // Wings use their own strengthen level for label 3 and a text colour by strengthen
                // level. They also swap the icon for the wing entry at that level, whose icon
                // field is parsed as a uint key into ResourceTextureInfo.
                uint strengLv = m_Item.GetWingStrengLv(itemQuality);
                if (lblitembaseinfo[3] != null)
                {
                    lblitembaseinfo[3].text = strengLv == 0 ? string.Empty : "+" + strengLv.ToString();
                }

                lvlItemName.color = DataManager.GetItemWingTextColor(m_Item.GetEquipStrengthenLevel());
                itemSprite.spriteName = ResourceTextureInfo.mTemplateList[uint.Parse(ItemWing.GetWing(m_Item.GetItemId(), m_Item.GetEquipStrengthenLevel()).icon)].path;
            }
            else
            {
                uint strengLv = m_Item.GetEquipStrengthenLevel();
                lblitembaseinfo[3].text = strengLv == 0 ? string.Empty : "+" + strengLv.ToString();
                lvlItemName.color = DataManager.GetItemQualityTextColor(m_Item.m_pProto.quality);
            }

            
        }
        else
        {
            lvlItemName.color = DataManager.GetItemQualityTextColor(m_Item.m_pProto.quality);
            lblitembaseinfo[3].text = string.Empty;

            NGUITools.SetActive(attrQualityObj, false);
            lblitembaseinfo[1].text = Item.GetItemType(m_Item.m_pProto);

            // Non-equipment shows its sell price instead of a class limit. A price of 0 shows
            // string 520000039 in red and clears textLimitProfession.
            if (m_Item.GetSellPrice() == 0)
            {
                textLimitProfession.text = string.Empty;
                lblitembaseinfo[2].text = DataManager.GetStringLangById(520000039);
                lblitembaseinfo[2].color = Color.red;
            }
            else
            {
                textLimitProfession.text = DataManager.GetStringLangById(520000038);
                lblitembaseinfo[2].text = string.Format(DataManager.GetStringLangById(520000037), m_Item.GetSellPrice());
                lblitembaseinfo[2].color = Color.white;
            }
        }

        // Must follow the equip block above, which sets needShowCurDiff.
        ResetDiff(needShowCurDiff);

        lvlBind.text = m_Item.IsBinded() ? DataManager.GetStringLangById(520000033) : DataManager.GetStringLangById(520000034);

        // A zero level limit shows string 520000032. Otherwise the limit is shown, in red while
        // the hero is below it.
        if (m_Item.m_pProto.levelLimit == 0)
        {
            lblitembaseinfo[0].text = DataManager.GetStringLangById(520000032);
        }
        else
        {
            lblitembaseinfo[0].text = DataManager.GetStringLangById(40051) + m_Item.m_pProto.levelLimit.ToString();
            lblitembaseinfo[0].color = Hero.MyHero.Level < m_Item.m_pProto.levelLimit ? Color.red : Color.white;
        }



        // Non-equipment and fashion hide the prefix row again, overriding the earlier toggle, and
        // show no fighting power. The prebuy slot shows "???" instead of a value.
        if (m_Item.GetItemType() != (uint)ItemDef.ITEM_TYPE.EQUIP || m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.FASHION)
        {
            NGUITools.SetActive(((Component)lvlItemPrefixName).transform.parent.gameObject, false);
            lblFight.text = string.Empty;
            ((Component)spFightBg).gameObject.SetActive(false);
        }
        else if (m_Item.GetSlot() == Hero.PREBUY_PET_SLOT)
        {
            lblFight.text = "???";
            ((Component)spFightBg).gameObject.SetActive(true);
        }
        else
        {
            lblFight.text = m_Item.GetFighting().ToString();
            ((Component)spFightBg).gameObject.SetActive(true);
        }

        // Badges never show a strengthen level, whatever the earlier branches wrote into label 3.
        if (m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_ATT ||
                m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_CRI ||
                m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_FIRE)
        {
            lblitembaseinfo[3].text = string.Empty;
        }
        else
        {

        }

        // Places labels 1 to Length - 2 each 30 units right of the previous label's bounds, while
        // the last label keeps its position. With four labels, labels 1 and 2 move.
        for (int i = 1; i < (lblitembaseinfo.Length - 1); ++i)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(((Component)lblitembaseinfo[i - 1]).transform);
            ((Component)lblitembaseinfo[i]).transform.localPosition = ((Component)lblitembaseinfo[i - 1]).transform.localPosition + new Vector3(b.size.x + 30, 0, 0);
        }
    }

    /// <summary>
    /// Lists one entry per filled socket whose gem exists in the template table, using the stored
    /// attrivalue unchanged. The section is queued for layout only when it has entries.
    /// </summary>
    void ShowGem()
    {
        List<UIItemData> gemData = new List<UIItemData>();
        for (int i = 0; i < ItemEquip.EQUIP_MAX_GEM_COUNT; ++i)
        {
            if (m_Item.m_gemId[i] != 0)
            {
                ItemGem gem;
                if (ItemGem.mTemplateList.TryGetValue(m_Item.m_gemId[i], out gem))
                {
                    AttrRandPair a = new AttrRandPair();
                    a.id = gem.attrid;
                    a.curVal = (int)gem.attrivalue;
                    a.isadd = (gem.calType != 0);
                    gemData.Add(a);
                }
            }
        }

        if (gemData.Count == 0)
        {
            NGUITools.SetActive(gemGameObject, false);
        }
        else
        {
            NGUITools.SetActive(gemGameObject, true);
            GemBaseAttrGrid.DataProvider = gemData;
            m_verticalLayerOut.Add(gemGameObject);
        }
    }

    /// <summary>
    /// Shows up to two base attributes from the equip entry, skipping a zero value or an id of 5 or
    /// more. curVal is the base plus m_strengthAttr at the same index, and addValue is the
    /// strengthen part, so a base of 100 with 20 shows 120 with +20.
    /// </summary>
    void ShowBaseAttr()
    {
        List<UIItemData> baseAttrData = new List<UIItemData>();
        for (int i = 0; i < 2; ++i)
        {
            uint attid = m_Item.GetEquip().attr[i].id;
            uint attvalue = m_Item.GetEquip().attr[i].value;
            if (attvalue == 0 || attid >= 5)
            {
                continue;
            }

            AttrRandPair a = new AttrRandPair();
            a.id = attid;
            a.curVal = (int)(attvalue + m_Item.m_strengthAttr[i]);

            baseAttrData.Add(a);
            a.isadd = true;
            a.addValue = m_Item.m_strengthAttr[i];
        }

        if (baseAttrData.Count == 0)
        {
            NGUITools.SetActive(baseAttrGameObject, false);
        }
        else
        {
            NGUITools.SetActive(baseAttrGameObject, true);
            baseAttrGrid.DataProvider = baseAttrData;
            m_verticalLayerOut.Add(baseAttrGameObject);
        }
    }

    /// <summary>
    /// Wings take their attributes from the ItemWing entry for the item id and strengthen level
    /// instead of the equip entry. Zero values are skipped, and a missing entry hides the section.
    /// </summary>
    void ShowWingAttr()
    {
        List<UIItemData> baseAttrData = new List<UIItemData>();
        ItemWing _ItemWing = ItemWing.GetWing(m_Item.GetItemId(), m_Item.GetEquipStrengthenLevel());

        if (_ItemWing != null)
        {
            for (int i = 0; i < (int)ItemWing.ITEM_WING_ATT_COUNT; ++i)
            {
                uint attid = _ItemWing.attid[i];
                uint attvalue = _ItemWing.attvalue[i];

                if (attvalue == 0)
                {
                    continue;
                }

                AttrRandPair a = new AttrRandPair();
                a.id = attid;
                a.curVal = (int)attvalue;
                baseAttrData.Add(a);
            }
        }


        if (baseAttrData.Count == 0)
        {
            NGUITools.SetActive(baseAttrGameObject, false);
        }
        else
        {
            NGUITools.SetActive(baseAttrGameObject, true);
            baseAttrGrid.DataProvider = baseAttrData;
            m_verticalLayerOut.Add(baseAttrGameObject);
        }
    }

    /// <summary>
    /// Badges always show this section, even with no entries. Items in the prebuy slot get
    /// placeholders instead of real values.
    /// </summary>
    void ShowSpecialAttr()
    {
        Item.SOURCE_TYPE i;
        Item.ItemActiveAttr _ItemActiveAttr;
        if (m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_ATT ||
                 m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_CRI ||
                 m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.BADGE_FIRE)
        {
            lblSpecialAttrTitle.text = DataManager.GetStringLangById(520000031);
            i = Item.SOURCE_TYPE.TYPE_BADGE;
            List<UIItemData> specialAttrData = new List<UIItemData>();

            if (m_Item.GetSlot() == Hero.PREBUY_PET_SLOT)
            {
                // A placeholder uses id FIGHT_ATTRIBUTES.Length, one past the attribute table,
                // with isShowZero set.
                AttrRandPair a = new AttrRandPair();
                a.id = (uint)UnitDef.FIGHT_ATTRIBUTES.Length;
                a.isShowZero = true;
                specialAttrData.Add(a);
            }
            else
            {

                for (Item.SOURCE_TYPE j = Item.SOURCE_TYPE.TYPE_BADGE; (int)j < 32; ++j)
                {
                    if (m_Item.m_ItemActiveAttr.TryGetValue(j, out _ItemActiveAttr))
                    {
                        AttrRandPair a = new AttrRandPair();
                        a.id = _ItemActiveAttr.attrid;
                        a.addValue = _ItemActiveAttr.attrvalue;
                        a.diffValue = _ItemActiveAttr.valuePercent;
                        a.isadd = (_ItemActiveAttr.calType == 0);

                        specialAttrData.Add(a);
                    }
                }
            }

            NGUITools.SetActive(attrSpecialGameobject, true);
            attrSpecialGrid.DataProvider = specialAttrData;
            m_verticalLayerOut.Add(attrSpecialGameobject);
        }
        else
        {
            List<UIItemData> specialAttrData = new List<UIItemData>();

            if (m_Item.GetSlot() == Hero.PREBUY_PET_SLOT)
            {
                // Prebuy placeholders come in the number GetEquipMakeAttWithQuality gives for the
                // prototype quality.
                for (int j = 0; j < Item.GetEquipMakeAttWithQuality(m_Item.m_pProto.quality); ++j)
                {
                    AttrRandPair a = new AttrRandPair();
                    a.id = (uint)UnitDef.FIGHT_ATTRIBUTES.Length;
                    a.isShowZero = true;
                    specialAttrData.Add(a);
                }
            }
            else
            {
                for (i = Item.SOURCE_TYPE.TYPE_QUALITY_ATT; i <= Item.SOURCE_TYPE.TYPE_QUALITY_ATT_TUZHI_EX3; ++i)
                {
                    if (m_Item.m_ItemActiveAttr.TryGetValue(i, out _ItemActiveAttr))
                    {
                        AttrRandPair a = new AttrRandPair();
                        a.id = _ItemActiveAttr.attrid;
                        a.addValue = _ItemActiveAttr.attrvalue;
                        a.diffValue = _ItemActiveAttr.valuePercent;
                        a.isadd = (_ItemActiveAttr.calType == 0);

                        // Entries found after the first quality-many are flagged isTuZhi. With
                        // quality 3, the fourth and later entries carry the flag.
                        if (specialAttrData.Count >= m_Item.m_pProto.quality)
                        {
                            a.isTuZhi = true;
                        }
                        else
                        {
                            a.isTuZhi = false;
                        }

                        specialAttrData.Add(a);
                    }
                }
            }

            if (specialAttrData.Count > 0)
            {
                lblSpecialAttrTitle.text = DataManager.GetStringLangById(520000030);
                NGUITools.SetActive(attrSpecialGameobject, true);
                attrSpecialGrid.DataProvider = specialAttrData;
                m_verticalLayerOut.Add(attrSpecialGameobject);
            }
            else
            {
                NGUITools.SetActive(attrSpecialGameobject, false);
            }
        }
    }

    /// <summary>
    /// Builds rows for star slots 1 to TYPE_STAR_END. In the prebuy slot, non-badge items get an
    /// empty row for each slot IsEquipStarActiveSlot accepts. Otherwise each present slot gets its
    /// attribute and is marked active when m_currStarActiveLevel is at least its number.
    /// </summary>
    void ShowStar()
    {
        List<UIItemData> starAttrData = new List<UIItemData>();

        if (m_Item.GetSlot() == Hero.PREBUY_PET_SLOT)
        {
            if (m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.BADGE_ATT &&
                m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.BADGE_CRI &&
                m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.BADGE_FIRE)
            {
                for (int i = 1; i <= (int)Item.SOURCE_TYPE.TYPE_STAR_END; ++i)
                {
                    if (Item.IsEquipStarActiveSlot((uint)i))
                    {
                        StarActiveAttrData _StarActiveAttrData = new StarActiveAttrData();
                        _StarActiveAttrData.num = i;
                        starAttrData.Add(_StarActiveAttrData);
                    }
                }
            }
        }
        else
        {
            for (int i = 1; i <= (int)Item.SOURCE_TYPE.TYPE_STAR_END; ++i)
            {
                Item.ItemActiveAttr _ItemActiveAttr = null;
                if (m_Item.m_ItemActiveAttr.TryGetValue((Item.SOURCE_TYPE)i, out _ItemActiveAttr))
                {
                    StarActiveAttrData _StarActiveAttrData = new StarActiveAttrData();
                    _StarActiveAttrData.num = i;
                    _StarActiveAttrData.itemActiveAttr = _ItemActiveAttr;
                    if ((1 + m_Item.m_currStarActiveLevel - 1) >= i)
                    {
                        _StarActiveAttrData.isActive = true;
                    }

                    starAttrData.Add(_StarActiveAttrData);
                }
            }
        }


        if (starAttrData.Count == 0)
        {
            NGUITools.SetActive(starGameObject, false);
        }
        else
        {
            NGUITools.SetActive(starGameObject, true);
            starAttrGrid.DataProvider = starAttrData;
            m_verticalLayerOut.Add(starGameObject);
        }
    }

    /// <summary>
    /// Shows the single TYPE_SOUL attribute, if there is one, and a title. isOnlyCurVal is 0 for
    /// soul types below SOUL_TYPE_COUNT and 1 otherwise.
    /// </summary>
    void ShowSoul()
    {
        List<UIItemData> starAttrData = new List<UIItemData>();
        Item.ItemActiveAttr _ItemActiveAttr = null;
        if (m_Item.m_ItemActiveAttr.TryGetValue(Item.SOURCE_TYPE.TYPE_SOUL, out _ItemActiveAttr))
        {
            AttrRandPair a = new AttrRandPair();
            a.id = _ItemActiveAttr.attrid;
            a.curVal = (int)_ItemActiveAttr.attrvalue;
            a.isadd = (_ItemActiveAttr.calType == 0);
            a.isOnlyCurVal = (m_Item.m_soulType < (int)Hero.SOUL_TYPE_COUNT) ? 0 : 1;
            a.diffValue = _ItemActiveAttr.valuePercent;
            starAttrData.Add(a);
        }


        if (starAttrData.Count == 0)
        {
            NGUITools.SetActive(soulGameObject, false);
        }
        else
        {
            NGUITools.SetActive(soulGameObject, true);
            soulActiveAttrGrid.DataProvider = starAttrData;

            ItemPrototype itemPro = null;
            // The title needs the needSoulActiveItem prototype; without it the title text is left
            // as it was.
            if (ItemPrototype.mTemplateList.TryGetValue(m_Item.GetEquip().needSoulActiveItem, out itemPro))
            {
                uint soulType = m_Item.m_soulType;
                bool _bIsGod = false;
                // Soul types above SOUL_TYPE_COUNT are reduced by it and get the fixed string
                // 520000650. Others name the needed item in its quality colour together with the
                // soul type name.
                if (soulType > Hero.SOUL_TYPE_COUNT)
                {
                    soulType -= Hero.SOUL_TYPE_COUNT;
                    _bIsGod = true;
                }

                if (_bIsGod)
                {
                    soulTitle.text = string.Format("[DBC381FF]{0}[-]", string.Format(DataManager.GetStringLangById(520000650))); //（需附魂师附在此装备上）
                }
                else
                {

                    soulTitle.text = string.Format("[DBC381FF]{0}[-]", string.Format(DataManager.GetStringLangById(520000649), //消耗
                        string.Format("[{0}]{1}【{2}】[-]", DataManager.GetItemHexQualityColor(itemPro.quality),
                        DataManager.GetItemName(itemPro.itemId), DataManager.GetSoulTypeName((byte)soulType))));
                }
            }

            m_verticalLayerOut.Add(soulGameObject);
        }
    }

    /// <summary>
    /// For items listed in ItemBoxDef, shows money entries with a positive amount, then the items.
    /// money is read alongside moneyType, and itemid alongside itemnum, by the same index.
    /// </summary>
    void ShowItemBox()
    {
        ItemBoxDef itemBoxDef = null;
        if (ItemBoxDef.mTemplateList.TryGetValue(m_Item.m_pProto.itemId, out itemBoxDef))
        {
            List<UIItemData> box = new List<UIItemData>();

            for (int i = 0; i < itemBoxDef.money.Length; ++i)
            {
                if (itemBoxDef.money[i] > 0)
                {
                    UIGameItemData _UIGameItemData = new UIGameItemData();
                    _UIGameItemData.currencyType = (CurrencyType)itemBoxDef.moneyType[i];
                    _UIGameItemData.number = itemBoxDef.money[i];
                    box.Add( _UIGameItemData);
                }
            }


            for (int i = 0; i < itemBoxDef.itemid.Length; ++i)
            {
                if (itemBoxDef.itemid[i] != 0)
                {
                    uint newitemid = itemBoxDef.itemid[i];
                    // In VARIABLE_OCCUPATION boxes, the first boxindex items are mapped to the
                    // hero's class with GetItemIdByBase. With boxindex 2, indexes 0 and 1 are
                    // mapped.
                    if (itemBoxDef.boxtype == (uint)ItemDef.ITEM_BOX_TYPE.VARIABLE_OCCUPATION)
                    {
                        if (itemBoxDef.boxindex >= (i + 1))
                        {
                            ItemPrototype _ItemPrototype = null;
                            if (ItemPrototype.mTemplateList.TryGetValue(newitemid, out _ItemPrototype))
                            {
                                newitemid = GetItemIdByBase(_ItemPrototype, Hero.MyHero.Class);
                            }
                        }
                    }

                    // Ids for which CreateGameItemData returns null are left out of the grid.
                    UIGameItemData _UIGameItemData = Item.CreateGameItemData(newitemid, itemBoxDef.itemnum[i]);
                    if (_UIGameItemData != null)
                    {
                        box.Add(_UIGameItemData);
                    }
                }
            }

            NGUITools.SetActive(boxDesGameObject, true);
            boxGrid.DataProvider = box;
            boxDesc.text = DataManager.GetStringLangById(3004);
            m_verticalLayerOut.Add(boxDesGameObject);
        }
    }

    /// <summary>
    /// Collects every ItemFormula entry whose formulaId equals this item's id, and maps type 1
    /// entries to the hero's class. The section is shown even when the list is empty.
    /// </summary>
    void ShowGift()
    {
        List<UIItemData> gift = new List<UIItemData>(); 
        uint maxGenerateNum = 0;
        foreach (ItemFormula i in ItemFormula.mTemplateList)
        {
            if (i.formulaId == m_Item.GetItemId())
            {
                uint newItemId = i.itemId;
                if (i.type == 1)
                {
                    ItemPrototype _ItemPrototype = null;
                    if (ItemPrototype.mTemplateList.TryGetValue(i.itemId, out _ItemPrototype))
                    {
                        newItemId = GetItemIdByBase(_ItemPrototype, Hero.MyHero.Class);
                    }
                }

                // The caption's count is the first non-zero generateNum among the matching
                // entries.
                if (maxGenerateNum == 0)
                {
                    maxGenerateNum = i.generateNum;
                }
                UIGameItemData _UIGameItemData = Item.CreateGameItemData(newItemId, i.itemNum);
                if (_UIGameItemData != null)
                {
                    gift.Add(_UIGameItemData);
                }
            }
        }

        NGUITools.SetActive(boxDesGameObject, true);
        boxGrid.DataProvider = gift;
        boxDesc.text = string.Format(DataManager.GetStringLangById(3003), maxGenerateNum);
        m_verticalLayerOut.Add(boxDesGameObject);
    }

    /// <summary>
    /// Row 0 gets baseDesc and row 2 gets useDesc. A row with empty text is hidden, and the others
    /// are queued for layout, while row 1's label and visibility are left untouched.
    /// </summary>
    void ShowDesc()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (i == 0)
            {
                lblDesc[i].text = DataManager.GetStringLangById(m_Item.m_pProto.baseDesc);
            }
            else if (i == 1)
            {
                //使用时间
                continue;
            }
            else if (i == 2)
            {
                lblDesc[i].text = DataManager.GetStringLangById(m_Item.m_pProto.useDesc);
            }

            if (string.IsNullOrEmpty(lblDesc[i].text))
            {
                descGameObject[i].SetActive(false);
            }
            else
            {
                descGameObject[i].SetActive(true);
                m_verticalLayerOut.Add(descGameObject[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole tip from m_Item; with no item it hides every section and button and
    /// returns before any layout. ShowBase runs first. The builders append to m_verticalLayerOut in
    /// call order, which becomes the top-to-bottom order, and the coroutine lays them out last.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();

        if (m_Item == null)
        {
            NGUITools.SetActive(baseAttrGameObject, false);
            NGUITools.SetActive(gemGameObject, false);
            NGUITools.SetActive(starGameObject, false);
            NGUITools.SetActive(soulGameObject, false);
            NGUITools.SetActive(boxDesGameObject, false);
            NGUITools.SetActive(attrSpecialGameobject, false);

            NGUITools.SetActive(showButton, false);
            NGUITools.SetActive(strengthButton, false);
            NGUITools.SetActive(adornButton, false);
            NGUITools.SetActive(recoveryButton, false);
            butMake.gameObject.SetActive(false);

            for (int i = 0; i < 3; ++i)
            {
                NGUITools.SetActive(descGameObject[i], false);
            }

            NGUITools.SetActive(baseDiffGameObject, false);
            NGUITools.SetActive(specialDiffGameObject, false);
            NGUITools.SetActive(starDiffGameObject, false);
            NGUITools.SetActive(gemDiffGameObject, false);

            return;
        }

        ShowButton();
        // Cleared before the builders run, so sections queued for the previous item are not
        // stacked again.
        m_verticalLayerOut.Clear();

        ShowBase();
        // Wings get only their wing attributes. Other non-fashion equipment gets base, quality,
        // gem, star and soul sections, in that order.
        if (m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.EQUIP && m_Item.GetSubType() != (uint)ItemDef.ITEM_SUBTYPE.FASHION)
        {
            if (m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.WING)
            {
                ShowWingAttr();
            }
            else
            {
                ShowBaseAttr();
                ShowSpecialAttr();
                ShowGem();
                ShowStar();
                ShowSoul();
            }
        }
        ShowDesc();
        //礼包类型
        if (m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.ITEM_BOX)
        {
            ShowItemBox();
        }

        //卷轴类型
        if (m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.SCROLL)
        {
            ShowGift();
        }

        //是否存在按钮
        if (Hero.MyHero.GetItemStorage().GetItemById(m_Item.GetItemId()) == null
            && !Hero.MyHero.GetItemStorage().IsWear(m_Item))
        {
            // Items the hero neither holds by id nor wears get every listed button, btnMore and
            // adornButton hidden.
            for (int i = 0; i < m_lstActiveBut.Count; ++i)
            {
                m_lstActiveBut[i].SetActive(false);
            }

            btnMore.SetActive(false);
            adornButton.SetActive(false);
        }
        else
        {
            // Held items collapse several buttons behind btnMore.
            CheckButton();
            if (buttonGrid != null)
            {
                buttonGrid.Reposition();
            }
        }

        StartCoroutine(RefershScrollView());
    }

    /// <summary>
    /// Started at the end of OnReset. SetLayout picks the compact or full frame, and the sections
    /// are stacked from (-179, 150) with layOutInv spacing. Scrolling is turned off when there is a
    /// single section with at most three UIItemSlot children.
    /// </summary>
    IEnumerator RefershScrollView()
    {

        // Re-enabled first, because the previous item's layout may have disabled scrolling further
        // down.
        scollView.enabled = true;

        SetLayout();

        // UIGameObjectSort runs only when at least one section was queued.
        if (m_verticalLayerOut.Count > 0)
        {
            UnityHelper.UIGameObjectSort(m_verticalLayerOut, new Vector3(-179, 150, 0), layOutInv);
        }
        scollView.ResetPosition();

        if (m_verticalLayerOut.Count == 1 &&
            m_verticalLayerOut[0].GetComponentsInChildren<UIItemSlot>() != null &&
            m_verticalLayerOut[0].GetComponentsInChildren<UIItemSlot>().Length <= 3)
        {
            scollView.enabled = false;
        }

        scollView.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        scollView.gameObject.SetActive(true);
    }

    /// <summary>
    /// With more than one active button, all are hidden and btnMore is shown so OnClickMore can
    /// reveal them. A single button stays visible and btnMore stays hidden.
    /// </summary>
    void CheckButton()
    {
        if (m_lstActiveBut.Count > 1)
        {
            for (int i = 0; i < m_lstActiveBut.Count; ++i)
            {
                m_lstActiveBut[i].SetActive(false);
            }
        }
        btnMore.SetActive(m_lstActiveBut.Count > 1);
    }

    /// <summary>
    /// Uses the same single-section test as RefershScrollView. The compact case uses frames of
    /// 416x372 and 396x184, raises the button row to y 180 and lowers gbtips to y -107. Otherwise
    /// the frames are 416x556 and 396x362, with the button row at the origin.
    /// </summary>
    void SetLayout()
    {
        if (m_verticalLayerOut.Count == 1 &&
            m_verticalLayerOut[0].GetComponentsInChildren<UIItemSlot>() != null &&
            m_verticalLayerOut[0].GetComponentsInChildren<UIItemSlot>().Length <= 3)
        {
            scollView.verticalScrollBar.gameObject.SetActive(false);
            bk.SetDimensions(416, 372);
            bk1.SetDimensions(396, 184);
            btnMore.transform.parent.parent.localPosition = new Vector3(0, 180, 0);

            this.gbtips.transform.localPosition = new Vector3(72f, -107f, 0f);

        }
        else
        {
            scollView.verticalScrollBar.gameObject.SetActive(true);
            bk.SetDimensions(416, 556);
            bk1.SetDimensions(396, 362);
            btnMore.transform.parent.parent.localPosition = Vector3.zero;
        }
    }

    void RefreshPanel()
    {
        UIPanel _UIPanel = scollView.GetComponent<UIPanel>();
        if (_UIPanel != null)
        {
            _UIPanel.Refresh();
        }
    }

    /// <summary>
    /// Sets every listed button to the opposite of the first one's state. btnMore is only active
    /// when the list has more than one entry, so index 0 exists.
    /// </summary>
    void OnClickMore()
    {
        bool isActive = m_lstActiveBut[0].activeInHierarchy;

        for (int i = 0; i < m_lstActiveBut.Count; ++i)
        {
            m_lstActiveBut[i].SetActive(!isActive);
        }
        buttonGrid.Reposition();

    }

    /// <summary>
    /// Sells by slot id with no confirmation, unlike OnClickRecoveryItem, and closes the tip.
    /// </summary>
    public void OnClickSell()
    {
        ulong guid = m_Item.GetGuid();
        uint slotId = m_Item.GetSlot();
        Hero.MyHero.GameServerSession.m_ItemHandler.SendSellItem(slotId);
        Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
    }

    /// <summary>
    /// Routes by item kind. Equipment is equipped after checks, or unequipped into a free bag slot.
    /// Usable items go through guide, flag, pet, fashion or batch handling, and REST_RECOVERY items
    /// cast spell 99. Each failed check shows a message and returns with the tip still open.
    /// </summary>
    public void OnClickUse()
    {
        if (m_Item.CanEquip())
        {
            if (!m_Item.IsEquiped())
            {
                // The level check applies only when the item has a requirement above 0.
                if (m_Item.GetRequireLevel() > 0 && m_Item.GetRequireLevel() > Hero.MyHero.Level)
                {
                    //等级不满足
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000151), true);
                    return;
                }

                // The class limit is a bit mask tested against the hero's
                // UNIT_FIELD_I32_HERO_TYPE; sharing no bit refuses the item.
                if (m_Item.GetHeroTypeLimit() > 0 && ((uint)m_Item.GetHeroTypeLimit()
                    & Hero.MyHero.GetI32Value((uint)UnitDef.UNIT_FIELDS_I32.UNIT_FIELD_I32_HERO_TYPE)) == 0)
                {
                    //职业不满足
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000152), true);
                    return;
                }

                // A wing cannot replace a worn wing that has a higher strengthen level.
                if (m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.WING)
                {
                    uint itemid = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId((uint)ItemDef.ITEM_EQUIP_SLOT.WING);
                    Item equipItem = Hero.MyHero.GetItemStorage().GetItem(itemid);
                    if (equipItem != null)
                    {
                        if (equipItem.GetEquipStrengthenLevel() > m_Item.GetEquipStrengthenLevel())
                        {
                            //强化等级不满足
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98351003), true);
                            return;
                        }
                    }
                }

                // BIND_WHEN_EQUIP items ask first and equip later, in ConfirmEquipUp.
                if (m_Item.GetBindType() > 0)
                {
                    //装备绑定类型 0不绑定 1捡取后绑定 2装备后绑定
                    if (m_Item.GetBindType() == (uint)ItemInfo.BIND_TYPE.BIND_WHEN_EQUIP)
                    {
                        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000153),
                            DataManager.GetCommandName(CommandName.eOK), ConfirmEquipUp, DataManager.GetCommandName(CommandName.eCancel), null);
                        return;
                    }
                }

                Hero.MyHero.GetItemStorage().EquipItem(m_Item);
                Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
            }
            else
            {
                // Unequipping needs a free bag slot from FindFreeBagSubSlot, and ITEMBAG_NULLSLOT
                // means there is none.
                uint freeSlotId = Hero.MyHero.GetItemStorage().FindFreeBagSubSlot();
                if (freeSlotId != ItemStorage.ITEMBAG_NULLSLOT)
                {
                    Hero.MyHero.GetItemStorage().DeEquipItem(m_Item, freeSlotId);
                    Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
                }
                else
                {
                    //背包空间不足
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000156), true);
                }
            }
        }
        else if (m_Item.CanUse())
        {
            // Any use, including guides, needs a free bag slot before anything else is checked.
            uint freeSlotId = Hero.MyHero.GetItemStorage().FindFreeBagSubSlot();
            if (freeSlotId == ItemStorage.ITEMBAG_NULLSLOT)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335192), true);
                return;
            }

            // A usable value other than 1 is treated as an ItemGuide key, and the item opens that
            // guide instead of being used. The guide still needs the class check and, when set, a
            // module check. An unknown key does nothing.
            if (m_Item.m_pProto.usable != 1)
            {
                ItemGuide _ItemGuide;
                if(ItemGuide.mTemplateList.TryGetValue(m_Item.m_pProto.usable, out _ItemGuide))
                {
                    if (m_Item.GetHeroTypeLimit() > 0
                    && ((uint)m_Item.GetHeroTypeLimit()
                    & Hero.MyHero.GetI32Value((uint)UnitDef.UNIT_FIELDS_I32.UNIT_FIELD_I32_HERO_TYPE)) == 0)
                    {
                        //职业不满足
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000155), true);
                        return;
                    }

                    if(_ItemGuide.moduleId != 0 && !UnityHelper.CheckCanEnter((int)_ItemGuide.moduleId, true))
                    {
                        return;
                    }

                    ItemGuide.targetItemId = m_Item.GetItemId();
                    Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
                    AppGame.Instance.StartCoroutine(ItemGuideItemSlot.OpenForm(_ItemGuide, ItemGuide.targetItemId, false));
                }

                return;
            }

            if (m_Item.GetRequireLevel() > 0 && m_Item.GetRequireLevel() > Hero.MyHero.Level)
            {
                //等级不满足
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000154), true);
                return;
            }

            if (m_Item.GetHeroTypeLimit() > 0 && ((uint)m_Item.GetHeroTypeLimit() 
                & Hero.MyHero.GetI32Value((uint)UnitDef.UNIT_FIELDS_I32.UNIT_FIELD_I32_HERO_TYPE)) == 0)
            {
                //职业不满足
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000155), true);
                return;
            }

            // Item 2004030 is allowed only in the three listed map categories and needs the hero
            // to have m_gang. It then asks for confirmation and is used in ConfirmUseItem.
            if (m_Item.GetItemId() == 2004030)
            {
                if (Hero.MyHero.mapInfo.maptype == (int)MapDef.MAP_CATEGORY.MAPCAT_UNION_CASTLLE
                    || Hero.MyHero.mapInfo.maptype == (int)MapDef.MAP_CATEGORY.MAPCAT_UNION_COMMON
                    || Hero.MyHero.mapInfo.maptype == (int)MapDef.MAP_CATEGORY.MAPCAT_NORMAL)
                {
                    //占领
                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000828), true);//不属于任何战盟，不能使用占旗旗帜。
                        return;
                    }
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000829),
                        DataManager.GetCommandName(CommandName.eOK), ConfirmUseItem, DataManager.GetCommandName(CommandName.eCancel), null);
                }
                else
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000831), true);//不属于战盟城或野外区域，不能使用占旗旗帜。
                }
                return;
            }

            // Coalesce eggs and pets go to an open PetHatchBagView. When there is none, they fall
            // through to the later branches.
            if (m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.PET &&
               m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.PET_VALUE_COALESCE_EGG &&
               PetHatchBagView.Instance != null)
            {
                PetHatchBagView.Instance.SetCoalesceEggView(m_Item.m_pProto.itemId);
                Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
            }
            else if(m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.PET &&
             m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.PET_VALUE_COALESCE_PET &&
             PetHatchBagView.Instance != null)
            {
                PetHatchBagView.Instance.SetCoalescePetView(m_Item.m_pProto.itemId);
                Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
            }
            else if (m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.EQUIP && m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.FASHION)
            {
                //使用时装
                Item item = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.ITEM_EQUIP_SLOT.FASHION);
                if (item != null)
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(97100603),
                        DataManager.GetCommandName(CommandName.eOK), delegate(MessageBox messageBox)
                        {
                            Hero.MyHero.GetItemStorage().EquipItem(m_Item);
                            Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
                        }, DataManager.GetCommandName(CommandName.eCancel), null);
                }
                else
                {
                    Hero.MyHero.GetItemStorage().EquipItem(m_Item);
                    Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
                }
            }
            else
            {
                if(m_Item != null)
                {
                    //批量使用
                    //24直接使用类 25卷轴类 27物品包
                    if (m_Item.m_pProto.type == 24 ||
                        m_Item.m_pProto.type == 25 ||
                        m_Item.m_pProto.type == 27)
                    {

                        if (m_Item.GetOverlap() > 1)
                        {
                            BatchUseForm _BatchUseForm = (BatchUseForm)MainUILayer.Instance.PushForm("BatchUseForm");
                            _BatchUseForm.SetItem(this.Item);
                            return;
                        }

                    }

                    Hero.MyHero.GameServerSession.m_ItemHandler.SendUseItem(m_Item.GetSlot(), m_Item.GetGuid(), null, 1);
                }

                // Reached after a single use. The batch form path returns before this line.
                Hero.MyHero.GetItemStorage().RemoveCheckEquip(m_Item.GetSlot());
                Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
            }
        }
        else if (m_Item.GetItemType() == (uint)ItemDef.ITEM_TYPE.INSTANCE_UPDATE
                && m_Item.GetSubType() == (uint)ItemDef.ITEM_SUBTYPE.REST_RECOVERY)
        {
            // REST_RECOVERY is refused at full HP and while a cooldown record exists for spell 99.
            // Otherwise the spell is cast and the tip closes.
            if (Hero.MyHero != null && Hero.MyHero.HP >= Hero.MyHero.MaxHP)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000041), true);
                return;
            }

            CoolDown _CoolDown = null;
            CoolDownMgr.Instance.GetCoolDownSpell(99, out _CoolDown);

            if (_CoolDown != null)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000042), true);
            }
            else
            {
                Hero.MyHero.GameServerSession.m_SpellHandler.SendSpellCast(99, 0, 0, 0, 0, true, true);
                Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
            }
        }
    }

    /// <summary>
    /// Callback for the bind confirmation. OnClose sets m_Item to null, so a tip closed before the
    /// answer equips nothing.
    /// </summary>
    void ConfirmEquipUp(MessageBox box)
    {
        if (m_Item != null)
        {
            Hero.MyHero.GetItemStorage().EquipItem(m_Item);
            Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
        }
    }


    /// <summary>
    /// Callback for the flag confirmation, with the same null check as ConfirmEquipUp.
    /// </summary>
    void ConfirmUseItem(MessageBox box)
    {
        if (m_Item != null)
        {
            Hero.MyHero.GameServerSession.m_ItemHandler.SendUseItem(m_Item.GetSlot(), m_Item.GetGuid(), null, 1);
            Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
        }
    }

    /// <summary>
    /// Opens chat if needed and inserts a link of the form "[url=guid][colour][name][-][/url]",
    /// which is the shape GetNameAfterUrlAtCharacterIndex reads back. It then closes the tip.
    /// </summary>
    public void OnShow()
    {
        if (ChatForm.Instance == null || ChatForm.Instance.IsClosed())
        {
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHAT);
        }

        if (ChatForm.Instance != null && m_Item!=null)
        {
            ChatForm.Instance.mInsertItemString = string.Format("[url={0}][{1}][{2}][-][/url]", m_Item.GetGuid(), m_Item.GetItemHexQualityColor(), m_Item.GetName());
            InsertItemHyperlink(ref ChatForm.Instance.mInsertItemString, ref ChatForm.Instance.mRealMainSendString, ref ChatForm.Instance.m_input_chat);
        }

        ChatForm.Instance.OnClickShowBag();

        Form.SafeClose(this);
    }

    /// <summary>
    /// RealSendString keeps the markup while the input shows stripped text, so the two must stay in
    /// step. If the stripped send string differs from the input, the new part is the input with
    /// that text removed. An empty send string takes the whole input; otherwise only the link is
    /// added. The input gets the stripped link, and InsertItemString is emptied.
    /// </summary>
    void InsertItemHyperlink(ref string InsertItemString, ref string RealSendString, ref UIInput input)
    {
        if (!string.IsNullOrEmpty(RealSendString) && !string.Equals(NGUIText.StripSymbols(RealSendString), input.value))
        {
            string str = input.value.Replace(NGUIText.StripSymbols(RealSendString), string.Empty);
            RealSendString += str + InsertItemString;
        }
        else if (string.IsNullOrEmpty(RealSendString))
        {
            RealSendString += input.value + InsertItemString;
        }
        else
        {
            RealSendString += InsertItemString;
        }

        input.value += NGUIText.StripSymbols(InsertItemString);
        InsertItemString = string.Empty;
    }

    /// <summary>
    /// Keeps m_Item in a local before closing, because OnClose sets the field to null. It then
    /// opens the equip system form at that slot and equip part.
    /// </summary>
    public void OnClickMakeEquip()
    {
        Item _Temp = m_Item;
        Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
        SystemEquipView.seleSlot = (int)_Temp.GetSlot();
        SystemEquipView t_Form = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
        t_Form.SetNextTableId(0);
        t_Form.SelectPart(_Temp.GetEquip().part);
    }

    /// <summary>
    /// Quality 4 and above asks before selling, and ConfirmSellMsg sends the sale and closes the tip;
    /// otherwise the tip closes straight away.
    /// </summary>
    void OnClickRecoveryItem()
    {
        ulong guid = m_Item.GetGuid();
        uint slotId = m_Item.GetSlot();
        bool _confirm = false;
        if (m_Item.m_pProto.quality >= 4)
        {
            //提示金色出售
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(97100726),
                DataManager.GetCommandName(CommandName.eOK), ConfirmSellMsg, DataManager.GetCommandName(CommandName.eCancel), null);
            _confirm = true;
        }
        if (!_confirm)
            Hero.MyHero.GameServerSession.m_ItemHandler.SendSellItem(slotId);
        Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
    }

    /// <summary>
    /// The tip is still open under the message box, as OnClickRecoveryItem's close finds the box on
    /// top, so m_Item is still set.
    /// </summary>
    void ConfirmSellMsg(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_ItemHandler.SendSellItem(m_Item.GetSlot());
        Form.SafeClose(FormType.FORM_TYPE_GAMETIP);
    }
    /// <summary>
    /// Opens the guide named by makeGuidId with target id 0; an id missing from the table does
    /// nothing.
    /// </summary>
    void OnClickMake()
    {
        ItemGuide _ItemGuide;
        if(ItemGuide.mTemplateList.TryGetValue(m_Item.m_pProto.makeGuidId, out _ItemGuide))
        {
            AppGame.Instance.StartCoroutine(ItemGuideItemSlot.OpenForm(_ItemGuide, 0, false));
        }
    }
}
