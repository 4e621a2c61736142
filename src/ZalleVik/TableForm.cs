/*
 * A form that hosts tabbed child TableForms, each keyed by ChildKey and tied to a UIToggle. Open
 * registers the children already placed under this object. It then queues the child at
 * autoTableSubFormIndex and shares the layer stack with the Parent form. Tab switches are
 * deferred: SetNextTable records mNextTable and the next Update calls SwitchTable. SwitchTable can
 * also create a missing child from its prefab, closes the current child, opens the next one and
 * sets its toggle. Passing isImme switches at once. Queries such as IsActiveTableForm and
 * IsRunAnim pass down through the current child, so tables can nest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZalleVik
{
	//界面间跳转的界面
	public class TableForm : AnimationForm
	{
		[Serializable]
		public struct TableSubFormElement
		{
            public string prefrabName;	
			public UIToggle toggle;
			public uint id;
            [HideInInspector]
            public TableForm form;
			public int moduleId;
		}

        /// <summary>
        /// The elements are structs, so the form reference set in AddTable is stored only in the
        /// copy kept in mChildren, and the entries in this list keep their inspector value.
        /// </summary>
        public List<TableSubFormElement> mTableSubFormElement = new List<TableSubFormElement>();
		public string CurrentTable
		{
		  get;set;
		}
	
		/// <summary>
		/// Maps each ChildKey to the element that holds its resolved form. Only registered keys can
		/// be switched to without creating the child.
		/// </summary>
		protected Dictionary<string, TableSubFormElement> mChildren = new Dictionary<string, TableSubFormElement>();
		/// <summary>
		/// A pending switch target that SwitchTable consumes. An empty string means no switch is
		/// pending.
		/// </summary>
		protected string mNextTable = string.Empty;
		public TableForm Parent
		{
		  get;set;
		}
			
        public string KeyName
        {
            get;
            set;
        }
        public UILabel currencyNum1;
        public UILabel currencyNum2;
        public UILabel currencyNum3;
        public UILabel currencyNum4;
        public UISprite iconStock;

        public TableForm()
        {
            CurrentTable = string.Empty;
        }

        protected void RefreshCurrencyNum()
        {
            if (currencyNum1 != null)
            {
                currencyNum1.text = Hero.MyHero.GetMoneyText(1);//银两
            }
            if (currencyNum2 != null)
            {
                currencyNum2.text = Hero.MyHero.GetMoneyText(3);//钻石
            }
            if (currencyNum3 != null)
            {
                currencyNum3.text = Hero.MyHero.GetMoneyText(2);//绑钻
            }

            if (currencyNum4 != null)
            {
                currencyNum4.text = Hero.MyHero.GetMoneyText(6);//金币
                if (iconStock == null)
                {
                    // The stock icon is looked up once, as the first sprite named "Spr" with no
                    // atlas, and then given the icon atlas, so later calls reuse iconStock.
                    UISprite[] icons = currencyNum4.parent.GetComponentsInChildren<UISprite>();
                   
                    for (int i = 0; i < icons.Length; i++)
                    {
                        if (icons[i].name == "Spr" && icons[i].atlas == null)
                        {
                            iconStock = icons[i];
                            iconStock.atlas = IconSet.Instance.GetUIIconAtlas();
                            iconStock.spriteName = "item_gold_s";
                            break;
                        }
                    }
                }    
            }
        }

		public override bool IsRunAnim()
		{
		    bool ret = false;
		    // Own animations take priority. Otherwise the answer comes from the current child,
		    // which may itself be a TableForm with children.
		    if(RunAnimCount<=0){
                if (CurrentTable != string.Empty && mChildren[CurrentTable].form != null)
                {
				  ret = mChildren[CurrentTable].form.IsRunAnim();
                }
                else
                {
                    ret = false;
                }
			}else{
			  ret = true;
			}
			return ret;
		}

        /// <summary>
        /// Returns the id field of the current element, or -1 when no child is current.
        /// </summary>
        public int GetCurrentTableId()
        {
            if (mChildren.ContainsKey(CurrentTable))
            {
                return (int)mChildren[CurrentTable].id;
            }
            return -1;
        }

        public int autoTableSubFormIndex = 0;

        /// <summary>
        /// Renpositon the right button when new the button is active
        /// </summary>
        private void RepositionBtn()
        {
            GameObject left = UnityHelper.FindActiveInHierarchy(gameObject, "Left", false);
            if (left != null)
            {
                UIGrid[] leftGrid = left.GetComponentsInChildren<UIGrid>();
                for (int i = 0; i < leftGrid.Length; i++)
                {
                    UIButtonMessage[] btnmesges = leftGrid[i].GetComponentsInChildren<UIButtonMessage>();
                    for (int j = 0; j < btnmesges.Length; j++)
                    {
                        if (btnmesges[j].gameObject.activeSelf)
                        {
                            // Active buttons are stacked downward by index. Example: the third
                            // button, j = 2, goes to y = -156.
                            btnmesges[j].transform.localPosition = new Vector3(0,-78*j,0);//"-78" is one button height
                        }
                    }
                }
            }
        }

        protected override void Awake()
		{
			base.Awake();
		}

        public GameObject ChildContainer;

		/// <summary>
		/// Reopen the child form.
		/// Allow the parent form re-open the child form when the child form had opened.
		/// </summary>
        public override bool ReOpen()
        {
            // Delegates to the current child, and returns false when no tab is current.
            if (!string.IsNullOrEmpty(CurrentTable))
            {
                return mChildren[CurrentTable].form.ReOpen();
            }
            return false;
        }

		//加载所有的子界面并默认打开第一个
		public override void Open()
		{
			// Children are registered only on the first Open. Later opens reuse mChildren.
			if(mChildren.Count == 0)
			{
                foreach(TableSubFormElement item in mTableSubFormElement)
				{
					AddTable(item);
				}
			}
			
			if(mTableSubFormElement.Count > 0)
			{
                // This only queues the default tab. It is opened by SwitchTable on a later Update
                // unless it is already current.
                SetNextTable(ChildKey(mTableSubFormElement[autoTableSubFormIndex]));
			}

            RepositionBtn();

			base.Open();
			
			// A nested table uses its parent's layer stack, which IsInTopForm relies on.
			if(Parent != null)
            {
                baseLayerStack = Parent.baseLayerStack;
            }
			
			if(mChildren.ContainsKey(CurrentTable))
			{
				mChildren[CurrentTable].form.Open();
			}

            for (int i = 0; i < mTableSubFormElement.Count; ++i)
            {
                // Elements with moduleId 0 are always left as they are. The others have their
                // toggle shown or hidden by the module entry check.
                if (mTableSubFormElement[i].moduleId != 0)
                {
                    if (!UnityHelper.CheckCanEnter(mTableSubFormElement[i].moduleId, false))
                    {
                        mTableSubFormElement[i].toggle.gameObject.SetActive(false);
                    }
                    else
                    {
                        mTableSubFormElement[i].toggle.gameObject.SetActive(true);
                    }
                }
            }

            if (mTableSubFormElement.Count > 0)
            {
                // The tab grid is re-laid out after toggles are shown or hidden, and it is found
                // from the first element's toggle.
                if (mTableSubFormElement[0].toggle != null)
                {
                    UIGrid ui = mTableSubFormElement[0].toggle.GetComponentInParent<UIGrid>();
                    if (ui != null)
                        ui.Reposition();
                }
            }
		}
		//关闭所有的子界面
		public override void Close()
		{
			// Close resets the current and pending tabs, so the next Open starts again from
			// autoTableSubFormIndex.
			if(mChildren.ContainsKey(CurrentTable))
			      mChildren[CurrentTable].form.Close();//关闭子界面
		  	base.Close();
				
			baseLayerStack = null;
			
			CurrentTable = string.Empty;//当前子界面设置为空
			mNextTable = string.Empty;//下一个子界面设置为空
		}
		//添加子界面，把item.form的parant设置为当前界面的Form 
		private void AddChild(TableSubFormElement item, bool bNewPos = true)
		{
			// This checks the same key that is added below.
            string zuizhong = ChildKey(item);
			// A duplicate key is ignored, so the first element registered with a key keeps the
			// slot.
			if(!mChildren.ContainsKey(zuizhong))
			{
				item.form.Parent = this;
				item.form.KeyName = item.prefrabName;
				mChildren.Add(zuizhong, item);
                // Children found in the hierarchy keep their parent, while prefab-created children
                // are moved under ChildContainer, or under this object when there is none.
                if (bNewPos)
                {
                    item.form.gameObject.transform.parent = (ChildContainer == null) ? gameObject.transform : ChildContainer.transform;
                }
                
                item.form.gameObject.transform.localPosition = Vector3.zero;
				// Registered children stay inactive until SwitchTable or Open opens them.
				item.form.gameObject.SetActive(false);
			}
		}
		

		//删除子窗口
		public void RemoveChild(string keyname)
		{
			// The child is detached before Destroy, so it stops being found among this object's
			// children right away.
			if(mChildren.ContainsKey(keyname))
			{
				mChildren[keyname].form.gameObject.transform.parent = null;
				UnityEngine.Object.Destroy(mChildren[keyname].form.gameObject);
				mChildren.Remove(keyname);
				if(keyname == CurrentTable)
				{
					CurrentTable = string.Empty;
				}
			}
		}

        /// <summary>
        /// formid is an index into mTableSubFormElement, not the element's id field, and the switch
        /// happens immediately.
        /// </summary>
        public void SetNextTableId(int formid)
        {
            SetNextTable(ChildKey(mTableSubFormElement[formid]), true);
        }

        // A child's key: its prefrabName, with the id appended when it is nonzero.
        static string ChildKey(TableSubFormElement item)
        {
            // Example: "Shop" with id 3 gives "Shop3", and with id 0 gives "Shop".
            return item.id != 0 ? item.prefrabName + item.id : item.prefrabName;
        }

		//设置下一个子界面
        public virtual Form SetNextTable(string keyname,bool isImme = false)
        {
            // An immediate switch plays a UI sound and runs SwitchTable now, returning the opened
            // form. That form may be null if the key cannot be resolved.
            if (isImme)
            {
                mNextTable = keyname;
                AudioController.Play("ui_45");
                return SwitchTable();
            }
			// A deferred request for an unregistered key is dropped, and deferred requests always
			// return null.
			if(mChildren.ContainsKey(keyname))
			{
				if(keyname != CurrentTable || mNextTable != keyname)
				{
					mNextTable = keyname;//通过这里可以赋值
				}
			}
            return null;
		}
		//切换子界面
		protected Form SwitchTable()
		{
			if(mNextTable != string.Empty)
			{
				// A key that is not yet registered is matched against the element list and created
				// from its prefab. This lets tabs be loaded lazily.
				if(!mChildren.ContainsKey(mNextTable))
				{
					string keyname = string.Empty;
					foreach(TableSubFormElement item in mTableSubFormElement)
					{
                        keyname = ChildKey(item);
						
						if(keyname == mNextTable)
					    {
							AddTable(item, true);
							break;	
						}
						
					}
					
				}
				
				// Switching to the current tab only clears the request.
				if(CurrentTable == mNextTable)
				{
					mNextTable = string.Empty;
					return null;
				}
				
				if(!mChildren.ContainsKey(mNextTable))
				{
					return null;	
				}

				if(CurrentTable != string.Empty)
				{
					mChildren[CurrentTable].form.Close();//把之前子界面关闭了
				}
				CurrentTable = mNextTable;//当前子界面
				mNextTable = string.Empty;

				mChildren[CurrentTable].form.Open();//打开这个子界面
		
				if(mChildren[CurrentTable].toggle != null)
				{
					mChildren[CurrentTable].toggle.value = true;//子界面标签
				}
		
				// When this form is not shown, effects in the new child are faded out through
				// SFXRenderQueue.Show(false).
				if (!IsFormShow())
				{
					SFXRenderQueue[] queues = mChildren[CurrentTable].form.gameObject.GetComponentsInChildren<SFXRenderQueue>(true);
					for(int i=0;i<queues.Length;++i)
					{
						queues[i].Show(false);
					}
				}
		
               if (Hero.MyHero != null && Hero.MyHero.Controller != null)
                {
                    Hero.MyHero.Controller.m_TutorialComponent.CheckForm(false, true);
                }
				
				return mChildren[CurrentTable].form;//返回下一个表格
			}
            return null;
		}
		
		protected override void Update()
		{
			base.Update();
			SwitchTable();
		}
		
		//得到当前的表格
		public Form ActiveForm()
		{
			// An inactive form or one with no current tab reports no active child.
			if(!gameObject.activeSelf)
			    return null;
			
			if(CurrentTable == string.Empty)
			     return null;
			
			return mChildren[CurrentTable].form;
		}
		
		public bool IsActiveTable(TableForm tableForm)
		{
			if(!gameObject.activeSelf)
			    return false;
			
			if(CurrentTable == string.Empty)
			     return false;
			
			return (mChildren[CurrentTable].form == tableForm);
		}
		
		public bool IsActiveTableForm(FormType formType)
		{
			if(!gameObject.activeSelf)
			    return false;
			
			// Matches this form's own type first, then the current child, then that child's
			// children, recursively.
			if(formType == GetFormType())
			{
				return true;
			}
			
			if(CurrentTable == string.Empty)
			     return false;
			
			if(mChildren[CurrentTable].form.GetFormType() == formType)
			{
				return true;
			}
			
			return mChildren[CurrentTable].form.IsActiveTableForm(formType);
		}
		//添加子表格，可以是从外面加进来的预设
		private void AddTable(TableSubFormElement item, bool outPro = false)
		{
			if(outPro)
			{
                // The prefab is created under this object. Its panel depths are raised by this
                // form's panel depth so the child draws above the parent. Example: parent depth 10
                // and a child panel at 2 gives 12.
                item.form = FormManager.Instance.Create(item.prefrabName, gameObject) as TableForm;
				if(item.form != null)
				{
					int dep = gameObject.GetComponent<UIPanel>().depth;
					UIPanel[] panels = item.form.GetComponentsInChildren<UIPanel>(true);
					for(int i = 0; i < panels.Length; ++i)
					{
						panels[i].depth += dep;
					}
		
					item.form.gameObject.name = item.prefrabName;
					AddChild(item);	
				}
			}
			else
			{
				// Without outPro, the child must already exist under this object with a GameObject
				// name equal to prefrabName. Otherwise nothing is registered.
				TableForm[] tableForms = gameObject.GetComponentsInChildren<TableForm>(true);
				for(int i = 0; i < tableForms.Length; ++i)
				{
					if(tableForms[i].gameObject.name == item.prefrabName)
					{
						item.form = tableForms[i];
						AddChild(item, false);
						return;
					}
				}
			}
			
		}

		public override bool IsInTopForm()
		{
			// A nested table counts as topmost only when it is shown and its Parent's form type is
			// topmost in the shared layer stack. With no stack it is not topmost.
			if(Parent == null)
			   return base.IsInTopForm();
			if (!IsFormShow())
				return false;
			if (baseLayerStack != null)
				return baseLayerStack.IsTopmostFormInShowByType(Parent.GetFormType());
			return false;
		}

        /// <summary>
        /// 解决活动界面重开时，toggle关闭、状态没复位的问题
        /// </summary>
        public void ResetToggle()
        {
            if (CurrentTable == string.Empty)
                return;

            if (mChildren[CurrentTable].toggle != null)
            {
                mChildren[CurrentTable].toggle.value = true;
            }
        }

	}
}
