/*
 * Class entry in the class grid. OnReset labels it and picks sprites for its class index, and
 * SwitchSlectSprite toggles between the selected and unselected visuals.
 */
using UnityEngine;
using ZalleVik;

public class ChangeClassSlot : UIItemSlot
{
	public UISprite notSeleSpr;
	public UISprite seleSpr;
	public UILabel notSelLbl;
	public UILabel selLbl;

	private HeroCreateInfo clas;

	protected override void OnReset()
	{
		base.OnReset();
		clas = GetItemData<HeroCreateInfo>();
		if (clas != null)
		{
			notSelLbl.text = DataManager.GetStringLangById(clas.nameid);
			selLbl.text = DataManager.GetStringLangById(clas.nameid);

			// Indexes 1, 2 and 8 have dedicated label sprites for both states; any other index
			// falls back to icon2_class_ plus the index for both.
			if (clas.index == 1)
			{
				if (notSeleSpr != null)
				{
					notSeleSpr.spriteName = "lbl_soldier_2";
				}
				if (seleSpr != null)
				{
					seleSpr.spriteName = "lbl_soldier_1";
				}
			}
			else if (clas.index == 2)
			{
				if (notSeleSpr != null)
				{
					notSeleSpr.spriteName = "lbl_gunner_2";
				}
				if (seleSpr != null)
				{
					seleSpr.spriteName = "lbl_gunner_1";
				}
			}
			else if (clas.index == 8)
			{
				if (notSeleSpr != null)
				{
					notSeleSpr.spriteName = "lbl_arcane_2";
				}
				if (seleSpr != null)
				{
					seleSpr.spriteName = "lbl_arcane_1";
				}
			}
			else
			{
				if (notSeleSpr != null)
				{
					notSeleSpr.spriteName = "icon2_class_" + clas.index;
				}
				if (seleSpr != null)
				{
					seleSpr.spriteName = "icon2_class_" + clas.index;
				}
			}
			// The first slot selects itself when it is filled; RoleCreatorView, when present, is
			// first told to skip playing for this selection.
			if (nIndex == 0)
			{
				if (RoleCreatorView.Instance != null)
				{
                    RoleCreatorView.Instance.notPlayThisTime = true; 
				}
				this.OnClickItem();
			}
			// When RoleCreatorView is present, the slot that is the first child of its parent is
			// hidden.
			if (RoleCreatorView.Instance != null && transform.parent.GetChild(0)==transform)
			{
                this.gameObject.SetActive(false); 
			}
		}
	}

	public void SwitchSlectSprite()
	{
		if (clas==null)
		{
			return;
		}
		// Shows the selected sprite when this class matches the form's current class. If
		// RoleCreatorView exists, its current class is checked afterwards and overrides this
		// result.
		if (ChangeClassForm.Instance!=null && ChangeClassForm.Instance.m_CurPlayerClass == (PlayerClass)clas.index)
		{
			notSeleSpr.gameObject.SetActive(false);
			seleSpr.gameObject.SetActive(true);
		}
		else
		{
			notSeleSpr.gameObject.SetActive(true);
			seleSpr.gameObject.SetActive(false);
		}

		if (RoleCreatorView.Instance==null)
		{
			return;
		}
		if (RoleCreatorView.Instance.m_CurPlayerClass == (PlayerClass)clas.index)
		{
			notSeleSpr.gameObject.SetActive(false);
			seleSpr.gameObject.SetActive(true);
		}
		else
		{
			notSeleSpr.gameObject.SetActive(true);
			seleSpr.gameObject.SetActive(false);
		}
	}
}
