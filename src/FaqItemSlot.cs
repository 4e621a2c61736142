/*
 * Grid row for one FAQ entry; its name and content fields hold numeric string ids that are parsed
 * and looked up as localized text.
 */
using UnityEngine;
using ZalleVik;

public class FaqItemSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel lblDes;
    void Awake()
    {
    }
    void OnDestroy()
    {
    }
    protected override void OnReset()
    {
        if (this.nIndex == -1)
        {
            return;
        }
        base.OnReset();

        FAQ data = this.GetItemData<FAQ>();


        // A missing entry or non-numeric id makes this throw, since data is not checked for null.
        lblName.text = DataManager.GetStringLangById(uint.Parse(data.name));
        lblDes.text = DataManager.GetStringLangById(uint.Parse(data.content));

    }
}
