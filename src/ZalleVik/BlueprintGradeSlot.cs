/*
 * Shows one level band of equipment blueprints and the total that can be made from it. OnReset
 * titles the band and gathers the default blueprints whose prototype level lies in the band and
 * whose class mask matches the hero. It sorts them by part, loads them into an inner grid, then
 * sums the child slots' make and paper counts. Clicking the slot hands it to EquipMakeForm as the
 * selected grade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZalleVik
{
    public class BlueprintGradeSlot : UIItemSlot
    {
        // label
        public UILabel name;
        public GameObject icon;
        public UILabel num;
        public UIItemGrid blueprintGrid;

        BlueprintLevelGrade data;
        protected override void OnReset()
        {
            base.OnReset();

            data = GetItemData<BlueprintLevelGrade>();
            if (data != null)
            {
                // Start levels 60, 70, 80 and 90 get a title from the start level alone; other
                // bands use a format with both limits.
                if (data.startLevel == 60 || data.startLevel == 70 || data.startLevel == 80 || data.startLevel == 90)
                {
                    name.text = data.startLevel.ToString() + DataManager.GetStringLangById(98335266);
                }
                else
                {
                    name.text = string.Format(DataManager.GetStringLangById(520000543), data.startLevel, data.endLevel);
                }
                List<UIItemData> items = new List<UIItemData>();
                foreach (var blueprint in ItemBlueprint.mTemplateList)
                {
                    if (blueprint.Value.isdefault == '1')
                    {
                        ItemPrototype proto = DataManager.GetItemPrototype(blueprint.Key);
                        // The band is inclusive at both ends: for a band of 50 to 59, levels 50
                        // and 59 are both kept.
                        if (proto != null && proto.level <= data.endLevel && proto.level >= data.startLevel)
                        {
                            // heroTypeLimit is a bitmask. A limit of 6 with class 2 gives 2, so
                            // the item is kept; with class 1 it gives 0, so it is skipped.
                            if ((proto.heroTypeLimit & (uint)Hero.MyHero.Class) != 0)
                            {
                                UIGameItemData d = Item.CreateGameItemData(proto.itemId, 1u);
                                items.Add(d.pItem);
                            }
                        }
                    }
                }
                items.Sort(SortBluePrint);
                // The grid is switched on while the counts are refreshed, because
                // GetComponentsInChildren as called there returns only active children. It is
                // hidden again afterwards.
                blueprintGrid.gameObject.SetActive(true);
                blueprintGrid.DataProvider = items;
                blueprintGrid.Reposition();
                RefreshCanMakeNum();
                RefreshHasPaper();
                blueprintGrid.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Orders blueprints by part as 2, 1, 3, 5, 0, 4. Any listed part sorts before an unlisted
        /// one, and two different unlisted parts compare equal. For parts 1 and 3, both checks for
        /// part 2 fail, then i1 is part 1 and the method returns -1, so part 1 comes first.
        /// </summary>
        int SortBluePrint(UIItemData item1, UIItemData item2)
        {
            Item i1 = (Item)item1;
            Item i2 = (Item)item2;
            if (i1.GetBlueprint().part == i2.GetBlueprint().part)
                return 0;
            if (i2.GetBlueprint().part == 2)
                return 1;
            if (i1.GetBlueprint().part == 2)
                return -1;
            if (i2.GetBlueprint().part == 1)
                return 1;
            if (i1.GetBlueprint().part == 1)
                return -1;
            if (i2.GetBlueprint().part == 3)
                return 1;
            if (i1.GetBlueprint().part == 3)
                return -1;
            if (i2.GetBlueprint().part == 5)
                return 1;
            if (i1.GetBlueprint().part == 5)
                return -1;
            if (i2.GetBlueprint().part == 0)
                return 1;
            if (i1.GetBlueprint().part == 0)
                return -1;
            if (i2.GetBlueprint().part == 4)
                return 1;
            if (i1.GetBlueprint().part == 4)
                return -1;
            return 0;
        }

        public void RefreshCanMakeNum()
        {
            EquipStrengthItemSlot[] slot = blueprintGrid.GetComponentsInChildren<EquipStrengthItemSlot>();
            if (slot.Length > 0)
            {
                uint totalNum = 0;
                for (int i = 0; i < slot.Length; i++)
                {
                    slot[i].RefreshMakeNum();
                    totalNum += slot[i].m_canMakeNum;
                }
                // Totals of 5 and 1200 show "[5]" and "[1200+]", and 0 clears the label. With no
                // child slots the label is left unchanged.
                if (totalNum == 0)
                {
                    num.text = string.Empty;
                }
                else
                {
                    num.text = string.Format("[{0}{1}]", totalNum, totalNum > 999 ? "+" : string.Empty);
                }
            }
        }

        public void RefreshHasPaper()
        {
            EquipStrengthItemSlot[] slot = blueprintGrid.GetComponentsInChildren<EquipStrengthItemSlot>();
            if (slot.Length > 0)
            {
                uint paperNum = 0;
                for (int i = 0; i < slot.Length; i++)
                {
                    slot[i].RefreshPaperIcon();
                    paperNum += slot[i].m_hasPaperNum;
                }
                // The paper icon shows when any child slot reports paper. With no child slots it
                // is left as it was.
                icon.SetActive(paperNum != 0);
            }
        }

        public override void OnClickItem()
        {
            EquipMakeForm.Instance.MSelBlueprintGrade = this;
        }
        
    }
}
