/*
 * A catch-success popup. ShowItem fills the icon, quality frame, name and name colour for an item
 * ID from DataManager, and the close handler shuts the form by its form type.
 */
using UnityEngine;
using ZalleVik;
public class SpellCatchSucForm  : TableForm
{
	public UILabel lblName;
	public UISprite iconEgg;
	public UISprite iconQulity;
	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_SPELL_CATCH;
	}
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake ();
	}
		
	void OnDestroy()
	{
			
	}
	protected override void OnOpen()
	{
	base.OnOpen ();
}
	#region TEMPLATETABEL_FORM 必须要的模板表格窗体
	protected override void OnReset()
	{

	}

    public void ShowItem(uint itemid)
    {
		DataManager.GetItemIconPath(itemid, iconEgg);
		DataManager.GetItemQualitySprite (itemid, iconQulity);
		lblName.text = DataManager.GetItemName (itemid);
		// The name colour comes from the quality on the item's prototype record.
		lblName.color= DataManager.GetItemQualityTextColor(DataManager.GetItemPrototype (itemid).quality);

    }



	#endregion

	private void OnClickClose()
	{
		SafeClose (FormType.FORM_TYPE_SPELL_CATCH);

}
}
