/*
 * Builds and tears down a preview of the hero for a form. Open creates a child object with a
 * FashionComponet dressed from the hero's current attributes, and Close destroys it.
 * PlayUpLevelEffect plays the level-up effect on the model while it exists.
 */
using UnityEngine;
using ZalleVik;

// The hero's model shown inside a form (character panel, star panel, NPC chat).
public class CharacterModel : MonoBehaviour
{
    public const string LEVEL_UP_EFFECT = "sfx_levelup";

    public Form baseForm;
    protected GameObject m_model;
    protected FashionComponet m_FashionComponet;

    public GameObject Model
    {
        get { return m_model; }
    }

    public virtual void Open()
    {
        // Open does nothing while a model exists, so attribute changes show only after Close and
        // then Open.
        if (m_model != null)
        {
            return;
        }
        m_model = new GameObject("CharacterModel");
        // worldPositionStays false keeps the new object's local position, rotation and scale, so
        // it sits at this holder's origin.
        m_model.transform.SetParent(transform, false);
        m_FashionComponet = m_model.AddComponent<FashionComponet>();
        Hero hero = Hero.MyHero;
        m_FashionComponet.SetBody((uint)hero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_TOP_CLASS));
        m_FashionComponet.SetHair((uint)hero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE));
        m_FashionComponet.SetWeapon((uint)hero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WEAPON), FashionComponet.weaponpoint);
        m_FashionComponet.SetWeaponEffect((uint)hero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_EQUIT_WEAPON));
        m_FashionComponet.SetWing((uint)hero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WING2), (uint)hero.GetI32Value((uint)ATTRIBUTE.ATTRIBUTE_IMAGETYPE_SHOW_WING1));
    }

    public virtual void Close()
    {
        if (m_model != null)
        {
            Destroy(m_model);
        }
        // Both references are cleared so the next Open builds the model afresh.
        m_model = null;
        m_FashionComponet = null;
    }

    public void PlayUpLevelEffect()
    {
        if (m_model != null)
        {
            EffectManager.Instance.PlayEffect(this, LEVEL_UP_EFFECT, m_model, true);
        }
    }
}
