/*
 * Every draw starts over: the old model is destroyed, the class's avatar is drawn into the
 * texture, and a fashion component then dresses it from the class template and the given ids.
 */
using UnityEngine;
using ZalleVik;

// Shows a player's model, with its weapon and wing, in a texture of a form.
public class GameModel : MonoBehaviour
{
    public UITexture m_tex_model;

    private GameObject m_model;

    // formType names the form that shows the model.
    public void DrawTargetModel(uint cls, uint weapon, uint weaponEffect, uint wing, uint wingEffect, uint formType)
    {
        // Releasing first means a second draw never leaves an earlier model behind.
        Release();
        string path = DataManager.GetPlayerAvatarPath((PlayerClass)cls);
        m_model = FormManager.DrawModel(this, m_tex_model, path, null, -1);
        if (m_model == null)
        {
            return;
        }
        HeroCreateInfo heroInfo;
        // With no template for the class, body, hair and weapon stay unset, and only the weapon
        // effect and wing are applied.
        HeroCreateInfo.mTemplateList.TryGetValue(cls, out heroInfo);
        FashionComponet fashion = m_model.AddComponent<FashionComponet>();
        if (heroInfo != null)
        {
            fashion.SetBody(heroInfo.body, null, false);
            fashion.SetHair(heroInfo.hair);
            // A weapon of 0 falls back to the class's default weapon.
            fashion.SetWeapon(weapon != 0 ? weapon : heroInfo.weapon, FashionComponet.weaponpoint);
        }
        fashion.SetWeaponEffect(weaponEffect);
        fashion.SetWing(wing, wingEffect);
        NGUITools.SetLayer(m_model, LayerMask.NameToLayer("EffectLayer"));
        m_tex_model.gameObject.SetActive(true);
    }

    public void Release()
    {
        if (m_model != null)
        {
            Destroy(m_model);
            m_model = null;
        }
    }
}
