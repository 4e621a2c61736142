/*
 * A grid row slot: it holds the row data and row index set by its grid, passes clicks to that
 * grid, and shows selection through the alpha of an optional sprite and the active state of an
 * optional effect object. The selection visuals start hidden in Awake and change only through
 * SetSelected.
 */
using UnityEngine;

namespace ZalleVik
{
    public class UIItemSlot : DirtyNode
    {
        public int nIndex = -1;
        public UISprite mSelectSprite;
        public GameObject mSelectSfx;

        protected UIItemData mItemData;
        protected UIItemGrid mGrid;
        private bool m_IsSelected = false;

        public UIItemGrid Grid
        {
            get
            {
                if (mGrid == null)
                {
                    // Found lazily from the nearest UIItemGrid above when the grid has not yet set
                    // itself through SetItemData.
                    mGrid = GetComponentInParent<UIItemGrid>();
                }
                return mGrid;
            }
        }

        protected virtual void Awake()
        {
            if (mSelectSprite != null)
            {
                mSelectSprite.alpha = 0f;
            }
            if (mSelectSfx != null)
            {
                mSelectSfx.SetActive(false);
            }
        }

        public T GetItemData<T>() where T : class
        {
            // Null when there is no data or the data is not a T.
            return mItemData as T;
        }

        public UIItemData GetItemData()
        {
            return mItemData;
        }

        public void SetItemData(UIItemGrid grid, UIItemData data, int index)
        {
            mGrid = grid;
            mItemData = data;
            nIndex = index;
            // In Fill the grid shows or hides the slot before this call, so the active state
            // passed here is already the new one.
            Dirty(gameObject.activeInHierarchy);
        }

        public virtual void OnClickItem()
        {
            if (Grid != null)
            {
                Grid.OnClickSlot(this);
            }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { SetSelected(value); }
        }

        public void SetSelected(bool isSelected)
        {
            // The visuals are applied again on every call, even when the state does not change, so
            // overrides of OnSelected and UnSelected can run more than once.
            m_IsSelected = isSelected;
            if (isSelected)
            {
                OnSelected();
            }
            else
            {
                UnSelected();
            }
        }

        protected virtual void OnSelected()
        {
            if (mSelectSprite != null)
            {
                mSelectSprite.alpha = 1f;
            }
            if (mSelectSfx != null)
            {
                mSelectSfx.SetActive(true);
            }
        }

        protected virtual void UnSelected()
        {
            if (mSelectSprite != null)
            {
                mSelectSprite.alpha = 0f;
            }
            if (mSelectSfx != null)
            {
                mSelectSfx.SetActive(false);
            }
        }

        public void Enable(bool isEnable)
        {
            // Only the collider is switched; the slot stays visible and keeps its selection.
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = isEnable;
            }
        }

        void OnClick()
        {
            // Goes through the virtual OnClickItem so that a subclass can change what a click
            // does.
            OnClickItem();
        }
    }
}
