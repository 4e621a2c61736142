/*
 * Top-level system form that keeps a static reference to itself while alive. It hooks hero
 * attribute changes and item events, and all of them route to showMoney. The subscriptions are
 * added in Awake and Start and removed together in OnDestroy, which also clears mInstance. Closing
 * can be vetoed through m_closeMethod.
 */
using System;
using ZalleVik;

public class SystemView : TableForm
{
    public static SystemView mInstance;

    /// <summary>
    /// Optional close check. When it is set, OnClickClose closes the form only if it returns true;
    /// when it is null, the form closes directly.
    /// </summary>
    public SystemView.CloseMethod m_closeMethod;

    public delegate bool CloseMethod();

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        Hero.MyHero.onAttrDataChanged += myOnAtrDataChanged;
    }

    public override void Open()
    {
        base.Open();
        // Every opening runs the character tab handler after the base opening.
        OnClickCharacter();
    }

    void OnDestroy()
    {
        Hero.MyHero.onAttrDataChanged -= myOnAtrDataChanged;
        MPEventManager.Instance.onMPEvent -= OnMPEventHandler;
        mInstance = null;
    }

    void showMoney()
    {

    }

    protected override void Start()
    {
        base.Start();
        // Added here in Start and removed in OnDestroy, together with the attribute handler added
        // in Awake.
        MPEventManager.Instance.onMPEvent += OnMPEventHandler;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        MPETypes eType = args.Type;

        if (eType == MPETypes.ITEMSTORAGE_LOAD)
        {
            showMoney();
        }
        else if (eType == MPETypes.ITEM_REMOVE)
        {
            showMoney();
        }
        else if (eType == MPETypes.ITEM_SELL)
        {
            showMoney();
        }
    }

    void myOnAtrDataChanged(uint attrId)
    {
        // These are the same ids, 16, 17 and 18, that trigger the league form's currency refresh.
        if (attrId == 16
            || attrId == 17
            || attrId == 18)
        {
            showMoney();
        }
    }

    void OnClickClose()
    {
        if (m_closeMethod != null)
        {
            if (m_closeMethod())
                SafeClose(FormType.FORM_TYPE_SYSTEM);
        }
        else
        {
            SafeClose(FormType.FORM_TYPE_SYSTEM);
        }
    }

    void OnClickCharacter()
    {
        if (CurrentTable == "CharacterForm")
        {
            return;
        }
    }

    void OnClickBag()
    {
        if (CurrentTable == "BagForm")
        {
            return;
        }
    }
    
    void OnClickSkill()
    {
        if (CurrentTable == "SkillForm")
        {
            return;
        }
    }

    void OnClickGetGold()
    {

    }
}
