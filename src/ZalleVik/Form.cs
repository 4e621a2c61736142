// file:	Plugins/UI/Base/Form.cs
// summary:	Declares the form class
using UnityEngine;

using System;
using ZalleVik;

namespace ZalleVik
{
    /// <summary>
    /// Form
    /// </summary>
    public class Form : DirtyNode
    {
        /// <summary>
        /// Depth level last applied by SetDepth; 0 means no offset is currently added to the child
        /// panels.
        /// </summary>
        private int m_depth = 0;
        /// <summary>
        /// Set only after OnOpen returns and cleared only after OnClose returns, so IsClosed still
        /// reports true inside OnOpen and false inside OnClose.
        /// </summary>
        protected bool m_isOpen = false;
        /// <summary>
        /// Layer stack holding this form. SafeClose() and IsInTopForm consult it, and both return
        /// false when it is null.
        /// </summary>
        [HideInInspector]
        public UILayerStack baseLayerStack = null;
        [HideInInspector]
        TweenAlpha twennAlpha = null;

        /// <summary>
        /// Gets the depth.
        /// </summary>
        /// <value>
        /// The depth.
        /// </value>
        public int Depth
        {
            get
            {
                return m_depth;
            }
        }

        /// <summary>
        /// Creates the sfx.
        /// </summary>
        /// <param name="prefabPathName">The prefab path name.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>
        /// The created sfx object.
        /// </returns>
        public GameObject CreateSfx(string prefabPathName ,GameObject parent)
        {
            UnityEngine.Object iResource = null;
            GameObject iClone = null;

            // The path joins the effect directory, a Prefabs folder and the SFX directory. On a
            // failed load, the requested name is logged and null is returned.
            string path = ResourcePath.EffectDir + "Prefabs/" + ResourcePath.SFXDir + prefabPathName;
            iResource = Resources.Load(path, typeof(GameObject));

            if (null == iResource)
            {
                Debuger.Log(prefabPathName);
                return null;
            }
            iClone = UnityEngine.Object.Instantiate(iResource) as GameObject;
            if (null != iClone)
            {
                if (null != parent)
                {
                    iClone.transform.parent = parent.transform ;
                }
                iClone.name = prefabPathName;
                // Every clone gets a uniform scale of 360 after it is parented.
                iClone.transform.localScale = new Vector3(360, 360, 360);
                // Each SFXRenderQueue in the clone is pointed at the parent's UISprite. The target
                // is null when there is no parent or the parent has no sprite.
                UISprite sprite = parent != null ? parent.GetComponent<UISprite>() : null;
                iClone.SetActive(true);
                SFXRenderQueue[] sfxs = iClone.GetComponentsInChildren<SFXRenderQueue>();
                foreach (var i in sfxs)
                {
                    i.Target = sprite;
                }                
            }
            return iClone;
        }

        /// <summary>
        /// Awakes this instance.
        /// </summary>
        protected virtual void Awake()
        {
            // The true argument includes inactive labels, so hidden parts of the form are also
            // restyled and translated.
            UILabel[] labels = GetComponentsInChildren<UILabel>(true);
            for (int j = 0; j < labels.Length; j++)
            {
                // Simplified and traditional Chinese use the built-in Arial font, and Thai loads a
                // font from Resources. Other languages keep each label's existing font.
                if (DataManager.eLang == DataManager.ELang.eLangZH || DataManager.eLang == DataManager.ELang.eLangZH_T)
                {
                    Font defaultFont= (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
                    labels[j].trueTypeFont = defaultFont;
                }
                else if (DataManager.eLang == DataManager.ELang.eLangTH)
                {
                    Font defaultFont = Resources.Load<Font>("Font/Mitr-Regular");
                    labels[j].trueTypeFont = defaultFont;
                }

                // Simplified Chinese labels keep their authored text. For every other language,
                // the label text is used as a key into the language table and replaced by the
                // table's value when found.
                if (DataManager.eLang == DataManager.ELang.eLangZH)
                    continue;
                Struct_Language item;
                if (Struct_Language.mTemplateList.TryGetValue(labels[j].text, out item))
                {
                    labels[j].text = item.value;
                }else
                {
                    UILocalize location = labels[j].GetComponent<UILocalize>();
                    if(location != null && location.isActiveAndEnabled && location.enabled)
                    {
                        continue;
                    }
                }
            }

        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        protected virtual void Start()
        {

        }

        /// <summary>
        /// Reopens this instance.
        /// </summary>
        /// <returns>
        /// true if it succeeds, false if it fails.
        /// </returns>
        public virtual bool ReOpen()
        {
            return false;
        }

        /// <summary>
        /// Determine if we are closed.
        /// </summary>
        /// <returns>
        /// true if closed, false if not.
        /// </returns>
        public virtual bool IsClosed()
        {
            return !m_isOpen;
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public virtual void Open()
        {
            // Does nothing when the form is already open, so calling Open twice does not subscribe
            // the event handler twice.
            if (IsClosed())
            {
                // A 0.3 s fade to full alpha starts for every form type except these five, which
                // appear without fading.
                if (GetFormType() != FormType.FORM_TYPE_BUBBLINGBOX && GetFormType() != FormType.FORM_TYPE_HEADTIP && GetFormType() != FormType.FORM_TYPE_QUESTPROMPT
                    && GetFormType() != FormType.FORM_TYPE_NPCDAILG && GetFormType() != FormType.FORM_TYPE_LOADING) {
                    twennAlpha = TweenAlpha.Begin(gameObject, 0.3f, 1f);
                }                
                // OnOpen runs with the object already active.
                gameObject.SetActive(true);
                OnOpen();
                m_isOpen = true;
            }
        }

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public virtual void Close()
        {
            if (!IsClosed())
            {
                // The object is deactivated first, then OnClose runs, and the open flag is cleared
                // last.
                NGUITools.SetActive(this.gameObject, false);
                OnClose();
                m_isOpen = false;
            }
        }

        /// <summary>
        /// Raises the open event.
        /// </summary>
        protected virtual void OnOpen()
        {
            // The handler stays subscribed while the form is open, and OnClose removes it.
            // Dirty(true) then runs OnReset immediately instead of waiting for the next Update.
            MPEventManager.Instance.onMPEvent += new MPEventManager.OnEventHandler(OnMPEventHandler);
            Dirty(true);
        }

        public virtual bool IsNeedSetLayer()
        {
            return true;
        }

        /// <summary>
        /// Raises the close event.
        /// </summary>
        protected virtual void OnClose()
        {
            // A newly created delegate for the same method and instance compares equal, so this
            // removes the one added in OnOpen.
            MPEventManager.Instance.onMPEvent -= new MPEventManager.OnEventHandler(OnMPEventHandler);
        }

        /// <summary>
        /// Gets the type of the form.
        /// </summary>
        /// <returns>
        /// The form type.
        /// </returns>
        public virtual FormType GetFormType()
        {
            // Subclasses return their own type; the fade exceptions in Open and every lookup by
            // type depend on it.
            return FormType.FORM_TYPE_NONE;
        }

        /// <summary>
        /// Gets the highest depth.
        /// 自己所有子UIPanel中的最大深度
        /// </summary>
        /// <returns>
        /// The highest depth.
        /// 自己所有子UIPanel中的最大深度
        /// </returns>
        public int GetHighestDepth()
        {
            // Counts only active UIPanels and returns one above the highest depth. With no panels,
            // or only negative depths, the result is 1.
            int maxDepth = 0;
            UIPanel[] panels = GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < panels.Length; i++)
            {
                maxDepth = Mathf.Max(panels[i].depth, maxDepth);
            }
            return maxDepth + 1;
        }

        public static bool SafeClose(FormType formType)
        {
             // With an empty main stack, this returns false without checking the waiting or hint
             // layers.
             if (MainUILayer.Instance.StackComLayer.Count == 0)
             {
                 return false;
             }

            Form form;
             // Only the topmost form of each layer is compared. The layers are tried in the order
             // main, waiting, hint, and only the main and hint pops play a sound.
             if (MainUILayer.Instance.StackComLayer.Count != 0)
             {
                 form = MainUILayer.Instance.StackComLayer.Peek();
                 if (form && form.GetFormType() == formType)
                 {
                     MainUILayer.Instance.PopForm();
                    AudioController.Play("ui_44");
                    return true;
                 }
             }
             if (WaitingUILayer.Instance.StackComLayer.Count != 0)
             {
                 form = WaitingUILayer.Instance.StackComLayer.Peek();
                 if (form && form.GetFormType() == formType)
                 {
                     WaitingUILayer.Instance.PopForm();
                    return true;
                 }
             }
            if (HintUILayer.Instance.StackComLayer.Count == 0)
             {
                 return false;
             }
            form = HintUILayer.Instance.StackComLayer.Peek();
            if (form && form.GetFormType() == formType)
            {
                HintUILayer.Instance.PopForm();
                AudioController.Play("ui_02");
                return true;
            }

            return false;
        }

        /// <summary>
        /// 不加界面关闭动画
        /// </summary>
        /// <param name="form"></param>
        public static bool SafeClose(Form form)
        {
            // The sound plays whenever a form is passed, even if it is not topmost and nothing
            // closes. Only the main layer is consulted.
            if (form != null)
            {
                AudioController.Play("ui_44");
                if (MainUILayer.Instance.IsTopmostFormInShowByType(form.GetFormType()))
                {
                    MainUILayer.Instance.PopForm();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 加界面关闭动画
        /// </summary>
        /// <param name="form"></param>
        public static bool SafeClose(UILayerStack stack, Form form)
        {
            if (stack == null)
                return false;

            // Closes only when a form of this type is the topmost shown form of the given stack.
            if (stack.IsTopmostFormInShowByType(form.GetFormType()))
            {
                stack.PopForm();

                return true;
            }

            return false;
        }

        public bool SafeClose()
        {
            AudioController.Play("ui_44");
            // Uses the stack recorded on this form. If none is set, nothing closes but the sound
            // still plays.
            return SafeClose(baseLayerStack, this);
        }

        /// <summary>
        /// Forces the close top and me.
        /// </summary>
        /// <param name="form">The form.</param>
        public static void ForceCloseTopAndMe(Form form)
        {
            // Pops forms from the main layer until one of this form's type is on top, then pops
            // that one too. If no such form is found, the whole main stack is emptied.
            while (MainUILayer.Instance.GetFormStackNum() > 0)
            {
                if (MainUILayer.Instance.IsTopmostFormInShowByType(form.GetFormType()))
                {
                    MainUILayer.Instance.PopForm();

                    return;
                }

                MainUILayer.Instance.PopForm();
            }
        }

        /// <summary>
        /// Raises the m p event handler event.
        /// </summary>
        /// <param name="args">The arguments.</param>
        protected virtual void OnMPEventHandler(MPEventArgs args)
        {
        }

        /// <summary>
        /// Sets the depth.
        /// </summary>
        /// <param name="depth">The depth.</param>
        /// <param name="baseDepth">The base depth.</param>
        public void SetDepth(int depth, int baseDepth)
        {
            // Setting the same depth does nothing, including 0 to 0.
            if (depth == m_depth)
            {
                return;
            }
            UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>(true);
            // Returning to 0 removes the whole offset: each panel's z goes back by m_depth*0.1,
            // and its depth drops by m_depth*100 plus baseDepth. Example: a panel at depth 10, set
            // to depth 2 with baseDepth 5, became 10 + 200 + 5 = 215. Returning to 0 with the same
            // baseDepth gives 215 - 200 - 5 = 10.
            if (depth == 0 && m_depth != 0)//变为0
            {
                for (int j = 0; j < panels.Length; j++)
                {
                    panels[j].gameObject.transform.position = panels[j].gameObject.transform.position - m_depth * 0.1f * Vector3.forward;//修正层级问题
                    panels[j].depth = panels[j].depth - m_depth * 100 - baseDepth;
                }

            }
            else
            {
                // Offsets are applied relative to the current depth, so changing from one non-zero
                // depth to another replaces the old offset.
                int delta = depth - m_depth;
                for (int j = 0; j < panels.Length; j++)
                {
                    panels[j].gameObject.transform.position = panels[j].gameObject.transform.position + delta * 0.1f * Vector3.forward;//修正层级问题
                    // baseDepth is added only when leaving depth 0, so moving between two non-zero
                    // depths shifts panels by 100 per level and nothing more.
                    panels[j].depth = panels[j].depth + delta * 100 + (m_depth == 0 ? baseDepth : 0);
                }
            }
            m_depth = depth;
        }

        /// <summary>
        /// 点击添加银两
        /// </summary>
        public void OnClickAddSliver()
        {
            // Opens the shop only when the hero has map info and its map type is not 10; otherwise
            // the click does nothing.
            if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
            {
                var form = (ShopGemView)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SHOP_PVP_VIEW);
                form.OnClickBlindGemShop();
            }
        }

        /// <summary>
        /// 点击添加元宝
        /// </summary>
        public void OnClickAddGoldStock()
        {
            // Same map check as above; it opens the normal shop tab instead.
            if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
            {
                var form = (ShopGemView)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SHOP_PVP_VIEW);
                form.OnClickNormalShop();
            }
        }

        public void OnClickAddBindGold()
        {
            // Same map check; it opens the buy form for the bind-gold shop class.
            if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
            {
                var form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
                form.Show(3, (int)ShopClass.SHOP_CLASS_BINDGOLD, 1);
            }
        }
        public void OnClickAddGold()
        {
            // Same map check; it opens the pay form on its pay tab.
            if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
            {
                var form = (NewPayForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_PAY);
                form.OnClickPayTog();
            }
        }

        public void OnClickAddSpellEnergy()
        {
            // Unlike the handlers above, this one has no map-type check.
            var form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
            form.Show(8, (int)ShopClass.SHOP_CLASS_BINDGOLD, 1);
        }

        public void OnClickBuySilver()
        {
            var form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
            form.Show(1, (int)ShopClass.SHOP_CLASS_BINDGOLD, 1);
        }

                
        /// <summary>
        /// Messages the box cancel handel.
        /// </summary>
        /// <param name="box">The box.</param>
        public static void MessageBoxCancelHandel(MessageBox box)
        {
            // Only logs the localized cancel text.
            Debug.Log(DataManager.GetCommandName(CommandName.eCancel));
        }

        /// <summary>
        /// Opens the full bag.
        /// </summary>
        /// <param name="box">The box.</param>
        public static void OpenFullBag(MessageBox box)
        {
            // OK handler of the full-bag prompt: it pushes the inventory form and switches it to
            // its inventory view.
            var form = (SystemInventoryForm)MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_INVENTORY);
            form.OnClickInventory();
        }

        /// <summary>
        /// Gotoes the full bag.
        /// </summary>
        public static void GotoFullBag()
        {
            // Shows a confirmation box whose OK button calls OpenFullBag; the cancel button has no
            // handler.
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(500000215),
                                              DataManager.GetCommandName(CommandName.eOK), new Response(OpenFullBag),
                                              DataManager.GetCommandName(CommandName.eCancel),
                                              null);
        }

        /// <summary>
        /// Opens the sub form.
        /// </summary>
        /// <param name="subForm">The sub form.</param>
        public virtual void OpenSubForm(uint subForm)
        {
        }

        public void OnClickQiDai()
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000995), true);
        }



        private void OnClickCreate()
        {
            // Sends the create-team request for all targets, then opens the team form without
            // waiting for a reply.
            GameSession.Instance.m_TeamHandler.SendCreateFTeam((TeamDef.TeamTargetType)TeamDef.TeamTargetType.TTT_ALL);
            MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
        }

        private void OnClickFastApply()
        {
            // The as cast yields null when the pushed form is not a TeamHallForm, and the setup is
            // then skipped.
            TeamHallForm teamHallForm = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL) as TeamHallForm;
            if (teamHallForm != null)
            {
                teamHallForm.SetNextTable("TeamInfoForm", true);
                teamHallForm.lbl_title.text = DataManager.GetStringLangById(510000463);
            }
        }

        public virtual void ShowForm(bool isShow)
        {

            // Shown and hidden states are expressed only through the layer; IsFormShow reads the
            // same layer back.
            NGUITools.SetLayer(this.gameObject, isShow ? FormManager.Instance.ActiveLayerMask : FormManager.Instance.unActiveLayerMask);
            if (GetFormType() == FormType.FORM_TYPE_MAINVIEW)
            {
                // For the main view, joystick visibility follows the form, if the controller and
                // touch input exist.
                if (Hero.MyHero.Controller != null && Hero.MyHero.Controller.m_TouchInput != null)
                {
                    Hero.MyHero.Controller.m_TouchInput.ShowJoyStrick = isShow;
                }
            }
        }

        public bool IsFormShow()
        {

            // A form on a hidden layer stack counts as not shown, whatever its own layer.
            if (baseLayerStack != null)
            {
                if (!baseLayerStack.IsLayerShow())
                {
                    return false;
                }
            }


            // A form never passed through ShowForm(true) counts as shown only if it already sits
            // on the active layer.
            return gameObject.layer == FormManager.Instance.ActiveLayerMask;
        }

        public virtual bool IsInTopForm()
        {
            if (!IsFormShow())
            {
                return false;
            }

            // Without a layer stack, a form is never reported as topmost.
            if (baseLayerStack != null)
            {
                return baseLayerStack.IsTopmostFormInShowByType(GetFormType());
            }

            return false;
        }

        /// <summary>
        /// 是否显示3D场景
        /// </summary>
        /// <returns>返回为真时显示3D场景</returns>
        public virtual bool IsShowCamera3DScene()
        {
            return true;
        }

        /// <summary>
        /// 检查按钮状态
        /// </summary>
        /// <param name="btnName"></param>
        public virtual bool CheckBtnState(string btnName, bool state)
        {
            return true;
        }
    }
}
