/*
 * Factory and open and destroy hooks for hint widgets. Each Create method instantiates a named
 * prefab under the hint layer, or with no parent if that layer is missing, and gives it the
 * FormManager's active layer. EnterFunc and EnterFuncHeadTip open a given form, and DeleteForm
 * destroys its GameObject.
 */
using UnityEngine;
using ZalleVik;

public class CreatePoolFunc
{
    private static T CreateHint<T>(string prefabName) where T : Form
    {
        GameObject parent = HintUILayer.Instance != null ? HintUILayer.Instance.gameObject : null;
        // A created object that is not a T yields null, and the layer is then left unset.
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
        // Nothing else opens the single hint: it stays open on the hint layer and shows each message.
        BubblingBoxOnlyOne box = CreateHint<BubblingBoxOnlyOne>("BubblingBoxOnlyOne");
        if (box != null)
        {
            box.Open();
        }
        return box;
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
