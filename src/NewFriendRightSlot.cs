/*
 * A chat-history row that renders either a ChatMsgItem or a TradeLog entry. Messages from the hero
 * fill the go_myHero half and all others fill go_Other. Each half shows name, level, class head
 * icon and the text wrapped in an NGUI colour tag. Trade logs are shown on the other side as a
 * formatted line with a SysItemData name and icon and no level.
 */
using System;
using UnityEngine;

    public class NewFriendRightSlot : ZalleVik.UIItemSlot
    {
        public UILabel lbl_name;
        public UILabel lbl_level;
        public UISprite sp_icon;
        public UILabel lbl_msg;
        public ulong Guid;
        public ChatMsgItem data;
        public TradeLog data1;

        public GameObject go_myHero;
        public GameObject go_Other;
        public UILabel lbl_name_my;
        public UILabel lbl_level_my;
        public UISprite sp_icon_my;
        public UILabel lbl_msg_my;

		public UISprite otherBg;

		public UISprite myBg;

		protected override void OnReset()
		{
			base.OnReset();
		
			data = GetItemData<ChatMsgItem>();            
            if (data != null)
			{
				Guid = data.fromGuid;

				// The level label is turned back on because the trade-log branch hides it.
				lbl_level.gameObject.SetActive(true);

				// The full 64-bit sender guid is compared with the hero's guid to choose which
				// half to fill.
				if (Guid == Hero.MyHero.Guid)
				{
					go_myHero.SetActive(true);
					go_Other.SetActive(false);

					// [5A5A6EFF] ... [-] is NGUI colour markup: it tints the text and then
					// restores the previous colour.
					lbl_msg_my.text = "[5A5A6EFF]" + data.strMessage + "[-]";

					lbl_name_my.text = data.strFromName;
					lbl_level_my.text = data.m_playerLv.ToString();

					sp_icon_my.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();

                    sp_icon_my.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)(int)data.m_class);
				}
				else
				{
					go_myHero.SetActive(false);
					go_Other.SetActive(true);
					lbl_msg.text = "[5A5A6EFF]" + data.strMessage + "[-]";

					lbl_name.text = data.strFromName;
					lbl_level.text = data.m_playerLv.ToString();

					sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();

                    sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)(int)data.m_class);
				}

			}
			else
			{
				// Reached only when the item is not a ChatMsgItem.
				data1 = GetItemData<TradeLog>();

                if (data1 != null)
                {
                    go_myHero.SetActive(false);
                    go_Other.SetActive(true);

                    ItemPrototype proto = null;

                    if(ItemPrototype.mTemplateList.TryGetValue(data1.itemid, out proto))
                    {
                        // The localized format gets four values: the trade time as yyyy-MM-dd
                        // HH:mm:ss, the quantity, the item name prefixed by the bracketed
                        // GetItemQualitySprite result and closed with [-], and the price.
                        lbl_msg.text = "[5A5A6EFF]" + string.Format(DataManager.GetStringLangById(98335312), new object[] { UnityHelper.ConvertIntDatetime(data1.time).ToString("yyyy-MM-dd HH:mm:ss"), data1.num,"[" + DataManager.GetItemQualitySprite(data1.itemid) + "]" + DataManager.GetStringLangById(proto.nameId) + "[-]", data1.price}) + "[-]";
                    }
                    else
                    {
                        // An item id missing from the templates leaves the message blank, but the
                        // row is still shown.
                        lbl_msg.text = string.Empty;
                    }                    

                    // A newly constructed SysItemData supplies the name and icon shown for trade
                    // lines.
                    SysItemData sysData = new SysItemData();

                    lbl_name.text = sysData.name;
                    lbl_level.gameObject.SetActive(false);
                    sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                    sp_icon.spriteName = sysData.iconName;
                    
                }
            }
            
		}
    }
