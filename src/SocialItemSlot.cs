/*
 * Base row for social lists that draws either a player entry (SocialItemData) or a system entry
 * (SysItemData). Only the name and level labels are required; every other widget is null-checked,
 * so a prefab may leave it unassigned. Player rows show level, class, fight and VIP values, and
 * turn grey at half alpha when offline. System rows hide the class widgets and the level
 * background and blank the numeric labels. After a reset at most one of data and data1 is
 * non-null, and subclasses such as FriendSlot and ApplyTeamSlot test them before acting.
 */
using System;
using UnityEngine;

    public class SocialItemSlot : ZalleVik.UIItemSlot
    {
		public UILabel lbl_name;
        public UILabel lbl_level;
        public UISprite sp_icon;
        public UILabel lbl_className;
        public UILabel lbl_fight;
        public UILabel lbl_vip;              
        public UISprite sp_clsicon;

        public GameObject levelBj;

		[HideInInspector]
		public ulong Guid;

        [HideInInspector]
        public SocialItemData data;

        /// <summary>
        /// Set only when the item is not a player entry. It is cleared on every player reset.
        /// </summary>
        [HideInInspector]
        public SysItemData data1;

		protected override void OnReset()
		{
			base.OnReset();
			
			data = GetItemData<SocialItemData>();
            if (data != null)
			{
				// The social id is widened into a full guid under the TYPE_PLAYER high part.
				Guid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, data.m_socialGuid);
                data1 = null;
                if (levelBj != null)
                {
                    levelBj.SetActive(true);
                }
				lbl_name.text = data.m_strName;
				lbl_level.text = data.m_level.ToString();

                // Class widgets are shown again here because the system branch hides them.
                if(sp_clsicon !=null)
                {
                    sp_clsicon.gameObject.SetActive(true);
                }

                if(lbl_className != null)
                {
                    lbl_className.gameObject.SetActive(true);
                }

                if (sp_icon != null)
                {
                    sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                    sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)data.m_class);
                }

			
		        if(sp_clsicon != null)
		        {
					// The sprite name is built from the class number; class 3 gives
					// "icon2_class_3".
					sp_clsicon.spriteName = "icon2_class_" + data.m_class;
		        }

                HeroCreateInfo c;

                if(lbl_className != null && HeroCreateInfo.mTemplateList.TryGetValue(data.m_class, out c))
                {
                    lbl_className.text =DataManager.GetStringLangById(c.nameid);
                }

                if(lbl_fight != null)
                {
                    lbl_fight.text = data.m_fighting.ToString();
                }

                if (lbl_vip != null)
                {
                    lbl_vip.text = data.m_vip.ToString();
                }

				if(data.m_isOnline)
				{
					// The online colour is RGB 90, 90, 110 on a 0-255 scale (0.3529412 × 255 =
					// 90), the same tint as the [5A5A6EFF] chat markup.
					lbl_name.color = new Color(0.3529412f,0.3529412f,0.43137255f);
					lbl_level.color = Color.white;

                    if(lbl_fight != null)
                    {
                        lbl_fight.color = new Color(0.3529412f,0.3529412f,0.43137255f); 
                    }

                    if(sp_clsicon != null)
                    {
                        sp_clsicon.alpha = 1;
                    }

                    if(sp_icon != null)
                    {
                        sp_icon.alpha = 1;
                    }
				}
				else
				{
					lbl_name.color = Color.gray;
					lbl_level.color = Color.gray;

                    if(lbl_fight != null)
                    {
                        lbl_fight.color = Color.gray;
                    }

                    if(sp_clsicon != null)
                    {
                        sp_clsicon.alpha = 0.5f;
                    }

                    if(sp_icon != null)
                    {
                        sp_icon.alpha = 0.5f;
                    }
				}
				
			}
			else
			{
				// Reached only when the item is not a player entry.
				data1 = GetItemData<SysItemData>();

                if (data1 != null)
                {
                    data = null;
                    lbl_name.text = data1.name;
                    lbl_name.color = new Color(0.3529412f, 0.3529412f, 0.43137255f);
                    // The level text is blanked and levelBj is hidden, since system entries carry
                    // no level.
                    lbl_level.text = string.Empty;

                    if (levelBj != null)
                    {
                        levelBj.SetActive(false);
                    }

                    if (sp_icon != null)
                    {
                        sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                        sp_icon.spriteName = data1.iconName;
                    }

                    if (sp_clsicon != null)
                    {
                        sp_clsicon.gameObject.SetActive(false);
                    }

                    if (lbl_className != null)
                    {
                        lbl_className.gameObject.SetActive(false);
                    }

                    if (lbl_fight != null)
                    {
                        lbl_fight.text = string.Empty;
                    }

                    if (lbl_vip != null)
                    {
                        lbl_vip.text = string.Empty;
                    }
                }
            }
            
		}
    }
