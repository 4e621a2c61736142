/*
 * A tabbed pet form that holds itself in a static instance from Awake until OnDestroy and selects
 * the PetFightView tab each time it opens. While open it listens to the hero's attribute changes.
 * Those changes and some game events call Dirty, with true or false depending on the group.
 * OnReset refreshes the currency count and two red hint icons.
 */
using System;
using UnityEngine;
using ZalleVik;

public class AnimalViewForm : TableForm
{
	public UISprite iconRedfight;

	public UISprite iconRedHatch;

	public static AnimalViewForm Instance
	{
		get
		{
			return mInstance;
		}
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_ANIMALVIEW;
	}

	protected override void Awake()
	{
		base.Awake();
		mInstance = this;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// Paired with the removal in OnClose; a newly built delegate with the same target and
		// method compares equal, so it removes this one.
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged += new BitMaskObject.OnAttrDataChanged(this.myOnSelfAtrDataChanged);
		base.SetNextTable("PetFightView", true);
	}

	public void OnDestroy()
	{
		AnimalViewForm.mInstance = null;
	}

	protected override void OnClose()
	{
		base.OnClose();
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= new BitMaskObject.OnAttrDataChanged(this.myOnSelfAtrDataChanged);
	}

	protected override void OnReset()
	{
		this.RefreshCurrencyNum();
		this.iconRedfight.gameObject.SetActive(RedHintPointMgr.HaveEquipPet());
		// The hatch hint shows if either check returns true.
		this.iconRedHatch.gameObject.SetActive(RedHintPointMgr.HaveEggToPet() || RedHintPointMgr.HaveSoleToEgg());
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		MPETypes type = args.Type;
		// Title, pet, egg and mount events call Dirty(true), while item changes below call
		// Dirty(false).
		if (type == MPETypes.PLAYER_TITLE_SET || type == MPETypes.PLAYER_TITLE_ADD || type == MPETypes.PET_COMPOUND || type == MPETypes.PET_EGG_COMPOUND || type == MPETypes.MOUNT_EQUIP_SUC)
		{
			base.Dirty(true);
		}
		if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_UPDATE)
		{
			base.Dirty(false);
		}
	}

	private void myOnSelfAtrDataChanged(uint attrId)
	{
		// Changes that arrive while the form is inactive in the hierarchy are ignored, even though
		// the handler stays subscribed until OnClose.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (attrId == 16u || attrId == 17u || attrId == 18u)
		{
			base.Dirty(true);
		}
		if (attrId == 15u || attrId == 14u)
		{
			base.Dirty(false);
		}
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_ANIMALVIEW);
	}

	public override bool IsShowCamera3DScene()
	{
		return false;
	}

	public void OnClickAnimalView()
	{
		base.SetNextTable("AnimalView", true);
	}

	public void OnClickPetHatchBag()
	{
		base.SetNextTable("PetHatchBagView", true);
	}

	public void OnClickPetFight()
	{
		base.SetNextTable("PetFightView", true);
	}

	public static AnimalViewForm mInstance = null;
}
