/*
 * Binds a list of row data to child slots. DataProvider and RefreshSlots resize the slot pool
 * through Fill, which reuses existing children, clones the prefab (or the first slot) for missing
 * rows, hides spare slots and gives each used slot its data and row. Selection is kept in two
 * ways: a single current slot in mSelectItem, and in multi-select mode the list mMultipleSelect,
 * with mChooseAll set when every used slot is in that list. Every selection change goes through
 * Notify to the two delegates. mSlotCount bounds every lookup, so hidden slots beyond it are
 * ignored even though they stay in mSlots.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalleVik
{
    public class UIItemGrid : UIGrid
    {
        public delegate void OnSelect(UIItemSlot selected);
        public delegate void OnSelectChange(UIItemSlot selected, UIItemSlot unSelected);

        public GameObject ItemPrefab;
        /// <summary>
        /// When set, every refill selects a row: the kept selection if it is still in range,
        /// otherwise row 0.
        /// </summary>
        public bool AutoSelect = false;
        public bool canSelectMultiple = false;
        public OnSelect _OnSelect;
        public OnSelectChange _OnSelectChange;
        /// <summary>
        /// Used only in multi-select mode and cleared on every refill.
        /// </summary>
        public List<UIItemSlot> mMultipleSelect = new List<UIItemSlot>();
        /// <summary>
        /// True when every used slot is in mMultipleSelect; ChooseAll reads it to decide between
        /// selecting all and clearing all.
        /// </summary>
        public bool mChooseAll = false;

        private List<UIItemData> mDataProvider;
        /// <summary>
        /// Null until CollectSlots first runs. After that the list is only pruned of destroyed
        /// slots, so children added to the transform by other code are never picked up.
        /// </summary>
        private List<UIItemSlot> mSlots;
        private UIItemSlot mSelectItem;
        /// <summary>
        /// Number of slots in use: the requested count, or fewer if a slot could not be created.
        /// </summary>
        private int mSlotCount = 0;

        public UIItemSlot SelectItem
        {
            get { return mSelectItem; }
            set { mSelectItem = value; }
        }

        public int SelectIndex
        {
            // -1 when nothing is selected.
            get { return mSelectItem != null ? mSelectItem.nIndex : -1; }
            // Selects through a forced SelectItemSlot, so it notifies even for the current row,
            // and an out-of-range index clears the selection.
            set { SelectItemSlot(value); }
        }

        public List<UIItemData> DataProvider
        {
            get { return mDataProvider; }
            set
            {
                // A new list starts again at its first entry; the same list refilled keeps its row.
                if (AutoSelect && value != mDataProvider)
                {
                    mSelectItem = null;
                }
                mDataProvider = value;
                Fill(value == null ? 0 : value.Count);
            }
        }

        protected virtual void Awake()
        {
            // Only a prefab sitting directly under the grid is moved. It is hidden so it stays out
            // of view beside the grid.
            if (ItemPrefab != null && ItemPrefab.transform.parent == transform)
            {
                ItemPrefab.SetActive(false);
                // The template is no row: callers index the grid's child slots by row.
                ItemPrefab.transform.parent = transform.parent;
            }
        }

        /// <summary>
        /// Shows count slots with no data: each used slot gets null data and only its row index.
        /// </summary>
        public void RefreshSlots(int count)
        {
            mDataProvider = null;
            Fill(count);
        }

        private void Fill(int count)
        {
            CollectSlots();
            // Missing slots are created one at a time. For example, count 10 with 6 slots creates
            // rows 6 to 9. If a creation fails the loop stops, and fewer rows are shown than were
            // asked for.
            while (mSlots.Count < count)
            {
                UIItemSlot created = CreateSlot(mSlots.Count);
                if (created == null)
                {
                    break;
                }
                mSlots.Add(created);
            }

            mSlotCount = Mathf.Min(count, mSlots.Count);
            // A refill always drops multi-selection and unselects every slot; the kept single
            // selection is highlighted again below.
            mMultipleSelect.Clear();
            mChooseAll = false;
            for (int i = 0; i < mSlots.Count; i++)
            {
                UIItemSlot slot = mSlots[i];
                bool used = i < mSlotCount;
                slot.gameObject.SetActive(used);
                // After RefreshSlots, mDataProvider is null and slots get null data. The list is
                // read only for i < mSlotCount, and mSlotCount never exceeds the list's length.
                UIItemData data = (used && mDataProvider != null) ? mDataProvider[i] : null;
                slot.SetItemData(this, data, i);
                slot.SetSelected(false);
            }
            Reposition();

            // A kept selection is dropped if its row no longer exists, for example row 7 when the
            // list shrinks to 5 rows.
            if (mSelectItem != null && (mSelectItem.nIndex < 0 || mSelectItem.nIndex >= mSlotCount))
            {
                mSelectItem = null;
            }

            // With AutoSelect a row is selected again and the delegates are notified; otherwise
            // the kept slot only gets its highlight back, with no notification.
            if (AutoSelect)
            {
                SelectAutoItemSlot();
            }
            else if (mSelectItem != null)
            {
                mSelectItem.SetSelected(true);
            }
        }

        private void CollectSlots()
        {
            if (mSlots != null)
            {
                // Destroyed slots compare equal to null under Unity's object equality, so they are
                // removed here.
                mSlots.RemoveAll(s => s == null);
                return;
            }
            mSlots = new List<UIItemSlot>();
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                // Skips the template in case it is still a child.
                if (child == ItemPrefab)
                {
                    continue;
                }
                UIItemSlot slot = child.GetComponent<UIItemSlot>();
                if (slot != null)
                {
                    mSlots.Add(slot);
                }
            }
        }

        private UIItemSlot CreateSlot(int index)
        {
            GameObject template = ItemPrefab;
            // With no prefab, the first existing slot is cloned as the template, including its
            // current state. With neither, a bare GameObject is used and given a UIItemSlot below.
            if (template == null && mSlots.Count > 0)
            {
                template = mSlots[0].gameObject;
            }

            GameObject go = template != null ? Object.Instantiate(template) : new GameObject();
            if (go == null)
            {
                return null;
            }
            // Slots are named 1000 plus their row, as the slots that read their row from the name expect.
            go.name = (1000 + index).ToString();
            // The local position, rotation and scale are reset after parenting so the clone does
            // not keep the template's offset, and the layer is matched to the grid's.
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.layer = gameObject.layer;
            go.SetActive(true);

            UIItemSlot slot = go.GetComponent<UIItemSlot>();
            if (slot == null)
            {
                slot = go.AddComponent<UIItemSlot>();
            }
            return slot;
        }

        /// <summary>
        /// Returns only the used slots, in row order, as a new list.
        /// </summary>
        public List<UIItemSlot> getComponentsInChildren()
        {
            List<UIItemSlot> ret = new List<UIItemSlot>();
            CollectSlots();
            for (int i = 0; i < mSlots.Count && i < mSlotCount; i++)
            {
                ret.Add(mSlots[i]);
            }
            return ret;
        }

        private UIItemSlot GetSlot(int index)
        {
            CollectSlots();
            // Null for any row outside the used range, even when a hidden slot exists at that
            // index.
            if (index < 0 || index >= mSlotCount || index >= mSlots.Count)
            {
                return null;
            }
            return mSlots[index];
        }

        public Transform GetChild(int index)
        {
            UIItemSlot slot = GetSlot(index);
            return slot != null ? slot.transform : null;
        }

        public void OnClickSlot(UIItemSlot slot)
        {
            // In multi-select mode a click toggles the slot in the list and also makes it the
            // current slot. The previous current slot is not unhighlighted, because it may still
            // be in the list.
            if (canSelectMultiple)
            {
                if (mMultipleSelect.Contains(slot))
                {
                    mMultipleSelect.Remove(slot);
                    slot.SetSelected(false);
                }
                else
                {
                    mMultipleSelect.Add(slot);
                    slot.SetSelected(true);
                }
                // For example, 4 used slots with 4 in the list gives true; 0 used slots never
                // counts as all.
                mChooseAll = mSlotCount > 0 && mMultipleSelect.Count == mSlotCount;
                UIItemSlot old = mSelectItem;
                mSelectItem = slot;
                Notify(slot, old);
                return;
            }
            // Single mode forces the selection, so clicking the selected slot again still
            // notifies.
            SelectItemSlot(slot, true);
        }

        public void SelectItemSlot(int index)
        {
            SelectItemSlot(GetSlot(index), true);
        }

        public void SelectItemSlot(UIItemSlot slot, bool force = false)
        {
            // Without force, selecting the current slot again does nothing and sends no
            // notification.
            if (!force && slot == mSelectItem)
            {
                return;
            }
            UIItemSlot old = mSelectItem;
            if (old != null)
            {
                old.SetSelected(false);
            }
            mSelectItem = slot;
            if (slot != null)
            {
                slot.SetSelected(true);
            }
            Notify(slot, old);
        }

        /// <summary>
        /// _OnSelect gets only the new slot, which is null when the selection is cleared;
        /// _OnSelectChange also gets the previous slot.
        /// </summary>
        private void Notify(UIItemSlot selected, UIItemSlot unSelected)
        {
            if (_OnSelect != null)
            {
                _OnSelect(selected);
            }
            if (_OnSelectChange != null)
            {
                _OnSelectChange(selected, unSelected);
            }
        }

        /// <summary>
        /// Matches by reference over used slots only; if no slot holds the data, nothing changes.
        /// </summary>
        public void SelectItemSlotWithData(UIItemData data, bool force = false)
        {
            CollectSlots();
            for (int i = 0; i < mSlotCount && i < mSlots.Count; i++)
            {
                if (mSlots[i].GetItemData() == data)
                {
                    SelectItemSlot(mSlots[i], force);
                    return;
                }
            }
        }

        public bool SelectAutoItemSlot()
        {
            // With no rows, any selection is cleared with a notification, and false is returned.
            if (mSlotCount <= 0)
            {
                if (mSelectItem != null)
                {
                    SelectItemSlot(null, true);
                }
                return false;
            }
            // Keeps the current row if it is still valid, otherwise uses row 0. The selection is
            // always forced, so the delegates fire on every call.
            int index = SelectIndex;
            if (index < 0 || index >= mSlotCount)
            {
                index = 0;
            }
            SelectItemSlot(GetSlot(index), true);
            return true;
        }

        public void AutoSelectReq(bool isAuto)
        {
            AutoSelect = isAuto;
            if (isAuto)
            {
                SelectAutoItemSlot();
            }
        }

        public void SelectMultipleSlot(List<UIItemSlot> slots)
        {
            if (slots == null)
            {
                return;
            }
            // Adds only slots that are not already listed, and does not change the current slot.
            for (int i = 0; i < slots.Count; i++)
            {
                if (!mMultipleSelect.Contains(slots[i]))
                {
                    mMultipleSelect.Add(slots[i]);
                    slots[i].SetSelected(true);
                }
            }
            mChooseAll = mSlotCount > 0 && mMultipleSelect.Count == mSlotCount;
            if (slots.Count > 0)
            {
                // A single notification names the last slot given, with no previous slot, even if
                // that slot was already listed.
                Notify(slots[slots.Count - 1], null);
            }
        }

        public void RemoveMultipleSlot(List<UIItemSlot> slots)
        {
            if (slots == null)
            {
                return;
            }
            for (int i = 0; i < slots.Count; i++)
            {
                if (mMultipleSelect.Remove(slots[i]))
                {
                    slots[i].SetSelected(false);
                }
            }
            // Any call with a non-null list ends the all-selected state, even if nothing was
            // removed.
            mChooseAll = false;
            if (slots.Count > 0)
            {
                Notify(slots[slots.Count - 1], null);
            }
        }

        public void ChooseAll()
        {
            // With every used slot selected this clears them all; otherwise it adds every used
            // slot.
            List<UIItemSlot> all = getComponentsInChildren();
            if (mChooseAll)
            {
                RemoveMultipleSlot(all);
            }
            else
            {
                SelectMultipleSlot(all);
            }
        }

        public void Dirty()
        {
            List<UIItemSlot> all = getComponentsInChildren();
            for (int i = 0; i < all.Count; i++)
            {
                // Each used slot is marked dirty with its active-in-hierarchy state, the same way
                // SetItemData does it.
                all[i].Dirty(all[i].gameObject.activeInHierarchy);
            }
        }

        public void Enable(bool isEnable)
        {
            List<UIItemSlot> all = getComponentsInChildren();
            for (int i = 0; i < all.Count; i++)
            {
                // Only each used slot's collider is switched.
                all[i].Enable(isEnable);
            }
        }

        public void DisableExcept(UIItemSlot except)
        {
            List<UIItemSlot> all = getComponentsInChildren();
            for (int i = 0; i < all.Count; i++)
            {
                // Leaves only the given slot's collider on; a null argument turns them all off.
                all[i].Enable(all[i] == except);
            }
        }

        public void InitPos(bool reposition = false)
        {
            if (reposition)
            {
                Reposition();
            }
            // Optionally lays the slots out again, then resets the position of an enclosing scroll
            // view.
            UIScrollView scroll = GetComponentInParent<UIScrollView>();
            if (scroll != null)
            {
                scroll.ResetPosition();
            }
        }

        public void AutoScrollWithContraint(int index)
        {
            UIScrollView scroll = GetComponentInParent<UIScrollView>();
            if (scroll == null)
            {
                return;
            }
            int lines = maxPerLine > 0 ? (mSlotCount + maxPerLine - 1) / maxPerLine : mSlotCount;
            int line = maxPerLine > 0 ? index / maxPerLine : index;
            float amount = lines > 1 ? Mathf.Clamp01((float)line / (lines - 1)) : 0f;
            // Only a horizontal grid with no line limit scrolls sideways, with one slot per line;
            // every other layout scrolls vertically.
            if (arrangement == Arrangement.Horizontal && maxPerLine <= 0)
            {
                scroll.SetDragAmount(amount, 0f, false);
            }
            else
            {
                scroll.SetDragAmount(0f, amount, false);
            }
        }

        public void TargetSelectPos()
        {
            if (mSelectItem != null)
            {
                AutoScrollWithContraint(mSelectItem.nIndex);
            }
        }
    }
}
