/*
 * A grid slot that fetches its ChangeScData on each reset and writes the count into lbl_num. If
 * there is no data, the label keeps its previous text.
 */
using UnityEngine;

    public class ChangeScSlot : ZalleVik.UIItemSlot
    {
        public ChangeScData data;

        public UILabel lbl_num;

        protected override void OnReset()
        {
            base.OnReset();
            data = GetItemData<ChangeScData>();
            if (data != null)
            {
                lbl_num.text = data.num.ToString();
            }
        }
    }
