/*
 * This slot shows one equipped spell. OnReset reads the unlock level from Struct_ModuleConfig key
 * 137 + nIndex and the spell id from Hero.MyHero.m_EquipSpells[1 + nIndex], so slot 0 uses key 137
 * and entry 1. Below the unlock level it shows the locked marker with the required level.
 * Otherwise it shows an empty-slot text, or the spell's icon and name.
 */
using ZalleVik;
using UnityEngine;

public class SkillContainerSlot : UIItemSlot
{
    public UISprite icon;
    public UILabel text;
    public UILabel lblName;
    public GameObject lockedObj;
    public UILabel lockedLimit;

    public UISprite Bg2;

    [HideInInspector]
    public bool isEquip = false;


    protected override void Awake()
    {
        base.Awake();
        icon.SetDimensions(70, 70);
    }

    protected override void Update()
    {
        base.Update();
        // Rotates the second background one degree around z per frame, so its speed follows the
        // frame rate.
        Bg2.transform.Rotate(0, 0, 1);
    }

    protected override void OnReset()
    {
        if (nIndex == -1)
        {
            return;
        }

		// This check guards against 1 + nIndex reaching past the list, matching the lookup further
		// down.
		if(Hero.MyHero.m_EquipSpells.Count <= 1 + nIndex) 
		{
			return;
		}

            Struct_ModuleConfig _m_AttributeTypeParam;
            if (!Struct_ModuleConfig.mTemplateList.TryGetValue(137+nIndex,out _m_AttributeTypeParam))
            {
                return;
            }
            if (Hero.MyHero.Level < _m_AttributeTypeParam.minLv)
            {
                text.text = string.Empty;
                icon.spriteName = string.Empty;
                isEquip = false;
                lblName.text = string.Empty;
                lockedObj.SetActive(true);
                lockedLimit.text = string.Format("Lv.{0}", _m_AttributeTypeParam.minLv);
                return;
            }
            lockedObj.SetActive(false);

        int attr = Hero.MyHero.m_EquipSpells[1 + nIndex];
        if (attr == 0)
        {
            text.text = DataManager.GetStringLangById(510001291);
            icon.spriteName = string.Empty;
            isEquip = false;
            lblName.text = string.Empty;
        }
        else
        {
            text.text = string.Empty;
            SpellPrototype _sp;
            if (!SpellPrototype.mTemplateList.TryGetValue((uint)attr, out _sp))
            {
                // When the prototype is missing, the icon, name and isEquip keep the values from
                // the previous reset; only the text is cleared.
                Debuger.Log("not found key " + attr);
                return;
            }
            
            isEquip = true;
            DataManager.GetIconPath(_sp.iconId, icon, true);

            Spell_Learn _sl;
            if (!Spell_Learn.mTemplateList.TryGetValue((uint)attr, out _sl))
            {
                Debuger.Log("not found key " + attr);
                return;
            }
            lblName.text = _sl.spellName;
        }
    }

    protected override void UnSelected()
    {
        base.UnSelected();
    }

    protected override void OnSelected()
    {
        base.OnSelected();
    }
}
