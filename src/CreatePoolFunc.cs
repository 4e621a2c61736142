using UnityEngine;
using ZalleVik;

public class CreatePoolFunc
{
    private static T CreateHint<T>(string prefabName) where T : Form
    {
        GameObject parent = HintUILayer.Instance != null ? HintUILayer.Instance.gameObject : null;
        T form = FormManager.Instance.Create(prefabName, parent) as T;
        if (form != null)
        {
            form.gameObject.layer = FormManager.Instance.ActiveLayerMask;
        }
        return form;
    }

    public static BubblingBox CreateBubblingBox()
    {
        return CreateHint<BubblingBox>("BubblingBox");
    }

    public static BubblingBoxOnlyOne CreateBubblingBoxOne()
    {
        return CreateHint<BubblingBoxOnlyOne>("BubblingBoxOnlyOne");
    }

    public static HeadTip CreateHeadTip()
    {
        return CreateHint<HeadTip>("HeadTip");
    }

    public static PickItemTip CreatePickItemTip()
    {
        return CreateHint<PickItemTip>("PickItemTip");
    }

    public static FightValue CreateFightValue()
    {
        return CreateHint<FightValue>("FightValue");
    }

    public static void EnterFunc(Form form)
    {
        form.Open();
    }

    public static void EnterFuncHeadTip(HeadTip headTip)
    {
        headTip.Open();
    }

    public static void DeleteForm(Form form)
    {
        Object.Destroy(form.gameObject);
    }
}
