/*
 * Territory join form that stores itself as the static instance on Awake. Its close button closes
 * it. Its travel button walks the hero to the territory NPC and pops forms back to the main view.
 */
using ZalleVik;
using UnityEngine;

public class TerritoryJoinView : TableForm
{
    private static TerritoryJoinView m_Instance;
    public static TerritoryJoinView Instance { get { return m_Instance; } }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TerritoryJoinView;
    }

    protected override void Awake()
    {
        base.Awake();
        m_Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen(); 
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    void OnClickLeaveForLingdi()
    {
        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MANOR_SIGN), null, MoveToAction.MoveToType.MOVE_TO_NONE);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }

	void OnClickClose()
	{
		this.SafeClose();
	}
}
