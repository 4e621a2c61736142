/*
 * Displays one attribute row built by GangUpdateMainView as a name plus current and next values.
 */
using UnityEngine;
using ZalleVik;

public class GangUpdateAttrData : UIItemData
{
    public string name;

    public string currAttr;

    public string nextAttr;
}

public class GangUpdateAttrSlot : UIItemSlot {

    public UILabel name;

    public UILabel currAtt;

    public UILabel nextAtt;

    public GameObject arrow;

    GangUpdateAttrData att;

    protected override void OnReset()
    {
        base.OnReset();

        att = GetItemData<GangUpdateAttrData>();

        if (att != null)
        {
            name.text = att.name;

            // A null or empty nextAttr means there is no next level. The current value then goes
            // into the right-hand label, and the left label and arrow are hidden.
            if (string.IsNullOrEmpty(att.nextAttr))
            {
                currAtt.gameObject.SetActive(false);
                arrow.SetActive(false);

                nextAtt.text = att.currAttr;
            }
            else
            {
                currAtt.gameObject.SetActive(true);
                arrow.SetActive(true);

                currAtt.text = att.currAttr;
                nextAtt.text = att.nextAttr;
            }
        }
    }
}
