/*
 * Drives the gang shop window, where items are bought with gang contribution. OnOpen clears the
 * selection and countdown, then asks the server for the shop list and tells it the store is open.
 * Server events then fill the goods grid, start the refresh countdown or update the contribution
 * label. Picking a grid slot sets selItem. The add, reduce and typed-quantity handlers keep the
 * quantity within the per-player limit, using the bought counts in m_ShopGangLimitDic, and keep
 * the total price in step. OnClose sends the matching store-close message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZalleVik;

public class GangBuildShopForm : TableForm
{
    public UILabel gangContribute;

    public UILabel buildName;

    public UIItemGrid ShopGrid;

    /// <summary>
    /// Reused list handed to ShopGrid as its DataProvider; PrepareData clears and refills it on
    /// every rebuild.
    /// </summary>
    private List<UIItemData> m_listGoods = new List<UIItemData>();

    public UILabel selItemName;

    public UILabel selItemDesc;

    public UILabel sellItemLimit;

    public UIInput selItemNum;

    public UILabel selItemPrice;

    public GameObject buyBtn;

    public UILabel lblTime;

    public GameObject gbRedCanUpgrade;

    private ShopItem selItem;

    /// <summary>
    /// Seconds left on the shop refresh countdown, taken from the item handler on SHOP_UPDATA and
    /// lowered in Update each frame.
    /// </summary>
    float m_openTime = 0;
    
    protected override void Awake()
    {
        base.Awake();

        ShopGrid._OnSelect += OnSelectFashion;
    }

    void OnDestroy()
    {
        ShopGrid._OnSelect -= OnSelectFashion;
    }

    void OnSelectFashion(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }
        
        // Every later quantity and price calculation reads selItem, so this must run before the
        // add, reduce, input or buy handlers do anything useful.
        selItem = selected.GetItemData<ShopItem>();
        RefreshSelItemData();
    }

    void RefreshSelItemData()
    {
        // With no selection, the panel is blanked, the quantity field is disabled and set to 0,
        // and the buy button is hidden.
        if (selItem == null)
        {
            selItemName.text = string.Empty;
            selItemDesc.text = string.Empty;
            sellItemLimit.text = string.Empty;
            selItemNum.OnValueChangeWithoutCallFunc("0");
            selItemNum.enabled = false;
            selItemPrice.text = "0";
            buyBtn.SetActive(false);
        }
        else
        {
            selItemName.text = DataManager.GetItemName(selItem.itemid);
            selItemDesc.text = DataManager.GetItemDescription(selItem.itemid);
            selItemNum.enabled = true;
            uint buyedNum;

            // Remaining allowance is playerLimitNum minus the count already bought. For example, a
            // limit of 5 with 2 bought passes 3 and 5 to the format string. With no bought entry
            // the full limit is shown for both.
            if( Hero.MyHero.GameServerSession.m_ItemHandler.m_ShopGangLimitDic.TryGetValue( selItem.id, out buyedNum ) )
            {
                sellItemLimit.text = string.Format( DataManager.GetStringLangById( 510001347 ), ( selItem.playerLimitNum - buyedNum ), selItem.playerLimitNum );
                selItemNum.OnValueChangeWithoutCallFunc( "1" );
                selItemPrice.text = selItem.sellprice.ToString();
            }
            else
            {
                sellItemLimit.text = string.Format( DataManager.GetStringLangById( 510001347 ), selItem.playerLimitNum, selItem.playerLimitNum );
                selItemNum.OnValueChangeWithoutCallFunc( "1" );
                selItemPrice.text = selItem.sellprice.ToString();
            }

            buyBtn.SetActive(true);
            // A limit of 0 hides the limit label; the add and input handlers treat 0 with no
            // bought entry as no cap.
            if (selItem.playerLimitNum == 0)
            {
                sellItemLimit.gameObject.SetActive(false);
            }
            else
            {
                sellItemLimit.gameObject.SetActive(true);
            }
        }
    }

    public void OnClickAdd()
    {
        if (selItemNum.value == string.Empty)
        {
            return;
        }

        if (selItem == null)
        {
            return;
        }

        int curNum;

        // The increment stops once the quantity reaches the remaining allowance. With a limit of 5
        // and 2 bought, 3 is the most the button reaches. The price is then recomputed as quantity
        // times unit price.
        if (Int32.TryParse(selItemNum.value.Trim(), out curNum))
        {
            uint buyedNum;
            if( Hero.MyHero.GameServerSession.m_ItemHandler.m_ShopGangLimitDic.TryGetValue( selItem.id, out buyedNum ) )
            {
                if( curNum >= ( selItem.playerLimitNum - buyedNum ) )
                {
                    return;
                }
            }
            else if( selItem.playerLimitNum != 0 && curNum >= selItem.playerLimitNum )
            {
                return;
            }

            ++curNum;

            selItemNum.OnValueChangeWithoutCallFunc(curNum.ToString());
            selItemPrice.text = (curNum * selItem.sellprice).ToString();
        }
    }

    public void OnClickReduce()
    {
        if (selItemNum.value == string.Empty)
        {
            return;
        }

        if (selItem == null)
        {
            return;
        }

        int curNum;

        if (Int32.TryParse(selItemNum.value.Trim(), out curNum))
        {
            // The quantity never drops below 0. From 1 it goes to 0, and the price shows 0.
            if (curNum <= 0)
            {
                return;
            }

            --curNum;

            selItemNum.OnValueChangeWithoutCallFunc(curNum.ToString());
            selItemPrice.text = (curNum * selItem.sellprice).ToString();
        }
    }

    public void OnInputValueChange()
    {
        if (selItemNum.value == string.Empty)
        {
            return;
        }

        if (selItem == null)
        {
            return;
        }

        int curNum;

        if (Int32.TryParse(selItemNum.value.Trim(), out curNum))
        {
            // Typed values are clamped to the range 0 to the remaining allowance. With 3 left,
            // typing 9 is rewritten as 3 and the price becomes 3 times the unit price.
            if (curNum < 0)
            {
                curNum = 0;
            }

            uint buyedNum;
            if( Hero.MyHero.GameServerSession.m_ItemHandler.m_ShopGangLimitDic.TryGetValue( selItem.id, out buyedNum ) )
            {
                if( curNum > ( selItem.playerLimitNum - buyedNum ) )
                {
                    curNum = ( int )( selItem.playerLimitNum - buyedNum );
                }

            }
            else if( selItem.playerLimitNum != 0 && curNum > selItem.playerLimitNum )
            {
                curNum = ( int )selItem.playerLimitNum;
            }

            // Writes the clamped value back so the field and the price label agree.
            selItemNum.OnValueChangeWithoutCallFunc(curNum.ToString());
            selItemPrice.text = (curNum * selItem.sellprice).ToString();
        }
    }

    void OnClickBuy( )
    {
        int curNum;

        if( selItemNum.value == string.Empty )
        {
            HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 349 ), true );
            return;
        }

        if( Int32.TryParse( selItemNum.value.Trim(), out curNum ) )
        {
            if( curNum <= 0 )
            {
                return;
            }

            // The cost is multiplied as a long, so a large count times the price is compared with
            // the contribution without int overflow.
            if( Hero.MyHero.m_gang.GetGangContribute() < ( long )selItem.sellprice * curNum )
            {
                HintUILayer.Instance.PopMsgBox( DataManager.GetStringLangById( 97100335 ), true );
                return;
            }

            // The shop id is copied to a local so the confirm callback buys the item that was
            // selected at click time, even if the selection changes while the dialog is open.
            uint _curItemShopId = selItem.id;
            string textColor = string.Format( "[{0}]{1}[-]", DataManager.GetItemHexQualityColor( DataManager.GetItemQuality( selItem.itemid ) ), DataManager.GetItemName( selItem.itemid ) );
            string msg = string.Format( DataManager.GetStringLangById( 97100613 ), selItem.sellprice * curNum, textColor );
            MessageManager.Instance.PopMsgBox( msg, DataManager.GetCommandName( CommandName.eOK ), delegate( MessageBox box ) {
                // Checks again that the shop template still exists before sending the purchase
                // with the chosen count.
                if( ShopItem.mTemplateList.ContainsKey( _curItemShopId ) )
                {
                    Hero.MyHero.GameServerSession.m_ItemHandler.SendBuyItem( _curItemShopId, ( uint )curNum );
                }
                return;
            }, DataManager.GetCommandName( CommandName.eCancel ), null );
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is hidden. The next OnOpen requests fresh data anyway.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (args.Type == MPETypes.SHOP_UPDATA)
        {
            // A full shop update restarts the countdown and rebuilds the list. A limit update only
            // rebuilds, and a non-limit update refreshes just the contribution label.
            SetOpenTime();
            PrepareData();
        }
        else if (args.Type == MPETypes.SHOP_UPDATE_LIMIT)
        {
            PrepareData();
        }

        else if( args.Type == MPETypes.SHOP_UPDATE_NOTLIMIT )
        {
            gangContribute.text = Hero.MyHero.m_gang.GetGangContribute().ToString();
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANG_SHOP;
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        selItem = null;
        m_openTime = 0;
        RefreshCurrencyNum();
        // Both requests are sent on every open. Their replies come back as the SHOP_UPDATA and
        // limit events handled above.
        Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(4, false, false);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerGangStoreOpen();
	}

    public void SetOpenTime()
    {
        m_openTime = Hero.MyHero.GameServerSession.m_ItemHandler.m_GoodsGangTime;
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    void PrepareData()
    {
        gangContribute.text = Hero.MyHero.m_gang.GetGangContribute().ToString();
        gbRedCanUpgrade.SetActive( GangBuildChariotForm.CheckCanUpgradeFor( GangLevelConfig.BUILD_TYPE.BUILD_SHOP ) );
        // The header is formatted from the shop building's level in the gang's build levels and
        // its entry in GANG_BUILD_NAME, both indexed by the BUILD_SHOP value.
        buildName.text = string.Format(DataManager.GetStringLangById(510001321), Hero.MyHero.m_gang.m_gangBuild.buildlevel[(byte)GangLevelConfig.BUILD_TYPE.BUILD_SHOP], UnitDef.GANG_BUILD_NAME[(byte)GangLevelConfig.BUILD_TYPE.BUILD_SHOP]);

        m_listGoods.Clear();
        List<uint> goodList = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShopGoodsListGang;
        lblTime.text = string.Empty;
        if (goodList == null)
        {
            return;
        }

        // Server goods ids with no ShopItem template are skipped, so the grid holds only goods
        // that can be shown.
        for (int i = 0; i < goodList.Count; ++i)
        {
            UIItemData itemShop;
            if (ShopItem.mTemplateList.TryGetValue(goodList[i], out itemShop))
            {
                m_listGoods.Add(itemShop);
            }
        }

        // Assigning the provider rebuilds the slots. The scroll view is then reset to the top and
        // a slot is auto-selected.
        ShopGrid.DataProvider = m_listGoods;
        ShopGrid.GetComponent<UIScrollView>().ResetPosition();
        ShopGrid.SelectAutoItemSlot();
        

    }

    protected override void Update()
    {
        base.Update();
        if (m_openTime > 0)
        {
            // Splits the whole seconds into hours, minutes and seconds. For example, 3725.4
            // becomes 3725, which is shown as 01:02:05.
            lblTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)m_openTime / 3600, ((int)m_openTime - (int)m_openTime / 3600 * 3600) / 60, (int)m_openTime % 60);
            m_openTime -= Time.deltaTime;
        }
        else
        {
            lblTime.text = string.Format("00:00:00");
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerGangStoreClose();
    }

    void OnClickUpdate()
    {
        // Continues only on map types 1, 4 or 5 and when a gang-build NPC id is found. It then
        // auto-paths to that NPC and closes forms back to the main view.
        if (Hero.MyHero.mapInfo.maptype != 1 && Hero.MyHero.mapInfo.maptype != 4 && Hero.MyHero.mapInfo.maptype != 5)
        {
            return;
        }

        int npcId = DataManager.GetNpcGangBuildBySubType(1, 0);
        if (npcId == 0)
        {
            return;
        }

        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, 6);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_GANG_SHOP);
    }

    void OnClickMoneyDes1()
    {
        GameTipMoney moneyTip = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        moneyTip.SetMoney(CurrencyType.eGangContribute);
    }
}
