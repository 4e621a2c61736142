using UnityEngine;
using ZalleVik;

public class RealmCompleteForm : Form
{
    public UILabel lblName;
    public UILabel lblDesc;
    public GameObject gbRealmTitle;
    public float showTime = 3f;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_REALMCOMPLETEFORM;
    }

    // A realm hint shows the reached realm with its description; otherwise only the name line is
    // shown, as for a story instance's enter tip.
    public void ShowContent(RealmPrototype proto, bool isRealmHint)
    {
        lblName.text = proto.realmName;
        lblDesc.text = isRealmHint ? proto.desc : string.Empty;
        if (gbRealmTitle != null)
        {
            gbRealmTitle.SetActive(isRealmHint);
        }
        CancelInvoke("Close");
        Invoke("Close", showTime);
    }

    void OnClick()
    {
        CancelInvoke("Close");
        Close();
    }
}
