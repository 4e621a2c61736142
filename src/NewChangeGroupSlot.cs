/*
 * A selectable friend row used by FriendChangeGroupForm to pick several friends at once. OnReset
 * draws the friend's name, level, class and intimacy hearts. Toggling IsCheck shows or hides the
 * check mark and keeps the form's guidList of selected GuidLow values in step, then refreshes the
 * form's selected-count label. An empty guidList at reset time unchecks the row, so emptying the
 * form's selection also clears the marks on redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    public class NewChangeGroupSlot : ZalleVik.UIItemSlot
    {
        public UILabel lbl_name;
        public UILabel lbl_level;
        public UILabel lbl_className;
        public UISprite sp_icon;
        public UISprite[] starIntimacys;

        [HideInInspector]
        public ulong Guid;
        [HideInInspector]
        public uint GuidLow;

        [HideInInspector]
        public SocialItemData data;

        protected override void OnReset()
        {
            base.OnReset();

            data = GetItemData<SocialItemData>();
            if (data != null)
            {
                // The assignment goes through the setter, so it also hides goCheck and rewrites
                // the count label.
                if (FriendChangeGroupForm.Instance != null && FriendChangeGroupForm.Instance.guidList.Count == 0)
                {
                    IsCheck = false;
                }
                Guid = ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, data.m_socialGuid);
                GuidLow = data.m_socialGuid;
                lbl_name.text = data.m_strName;
                lbl_level.text = data.m_level.ToString();
                sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
                sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)data.m_class);

                HeroCreateInfo c;

                if (HeroCreateInfo.mTemplateList.TryGetValue(data.m_class, out c))
                {
                    lbl_className.text =DataManager.GetStringLangById(c.nameid);
                }

                // starIntimacys needs at least five sprites. Unlike FriendTip, no sprite is hidden
                // here; only the sprite names change.
                int starMax = Social_Game.GetIntimacyStar((int)data.m_intimacy);
                for (int i = 0; i < starMax; i++)
                {
                    starIntimacys[i].spriteName = "heart";
                }
                for (int i = starMax; i < 5; i++)
                {
                    starIntimacys[i].spriteName = "heart2";
                }
            }

        }

        public void OnClickCheck()
        {
            IsCheck = !IsCheck;
        }

        /// <summary>
        /// The setter is where this slot changes the form's selection. The Contains checks keep
        /// guidList free of duplicates, so setting the same value twice adds or removes nothing
        /// extra.
        /// </summary>
        public bool IsCheck
        {
            get
            {
                return m_isCheck;
            }
            set
            {
                m_isCheck = value;
                goCheck.SetActive(value);

                if(FriendChangeGroupForm.Instance != null)
                {
                    FriendChangeGroupForm form = FriendChangeGroupForm.Instance;
                    
                    if (value)
                    {
                        if (!form.guidList.Contains(GuidLow))
                        {
                            form.guidList.Add(GuidLow);
                        }

                    }
                    else
                    {
                        if (form.guidList.Contains(GuidLow))
                        {
                            form.guidList.Remove(GuidLow);
                        }
                    }

                    // The localized format string is filled with the current selection count;
                    // after three rows are checked it receives 3.
                    form.lbl_addCount.text = string.Format(DataManager.GetStringLangById(98335140), new object[] { form.guidList.Count });
                }
                   
            }
        }
        public GameObject goCheck;

        private bool m_isCheck;
    }
