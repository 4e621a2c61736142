/*
 * Lets the player type an activation code and redeem it through the hero's game-server session.
 * The reward item slot alongside only forwards selection to its base and otherwise does nothing.
 * Confirm sends the code when the field is not empty. Once the server raises ACTIVITY_CODE_SUCC
 * while the form is visible, the form follows up with a benefit request for the same text. The get
 * button sends that benefit request directly, without the empty check.
 */
using System;
using UnityEngine;
using ZalleVik;

public class ActiveCodeRewardItem : UIItemSlot
{
    public UISprite icon;
    public UISprite iconBk;
    public UILabel lblName;
    public UILabel lblNum;

    ItemPrototype itemPro;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        if (nIndex == -1)
            return;
    }

    protected override void UnSelected()
    {
        base.UnSelected();
    }

    protected override void OnSelected()
    {
        base.OnSelected();
    }


    void OnClickGet()
    {

    }
    void OnClick()
    {

    }
}

public class ActiveCodeView : TableForm
{
    public UIInput inputCode;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ACTIVECODE;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Clearing the field on each open keeps a code from an earlier visit from being sent again
        // by confirm or by the success event.
        inputCode.value = string.Empty;
    }

    public override bool ReOpen()
    {
        return true;
    }

    void OnDestroy()
    {
    }

    void OnClickConfirm()
    {
        if (inputCode.value != string.Empty)
            Hero.MyHero.GameServerSession.m_ActivationHandler.SendActivationCode(inputCode.value);
            
    }

    void OnClickGet()
    {
        Hero.MyHero.GameServerSession.m_ActivationHandler.SendActivationCodeObtainBenefit(inputCode.value);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that reach a hidden form are ignored, so a success that arrives after the form is
        // hidden sends no benefit request.
        if (!this.gameObject.activeSelf)
            return;

        if (args.Type == MPETypes.ACTIVITY_CODE_SUCC)
        {
            // The benefit request reads the field again, so it must still hold the confirmed code
            // when the event arrives.
            Hero.MyHero.GameServerSession.m_ActivationHandler.SendActivationCodeObtainBenefit(inputCode.value);
        }
    }
}
