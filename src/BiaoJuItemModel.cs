using UnityEngine;
using ZalleVik;

// Shows the model of an escort cart in a texture of the escort forms.
public class BiaoJuItemModel : MonoBehaviour
{
    public UITexture m_tex_model;
    // Owner id of the drawn model, set by the form that holds it.
    public ulong _objGUID;

    private GameObject m_model;

    public void Show(uint modelId)
    {
        UnInit();
        string path = DataManager.GetAssetPathById(modelId);
        m_model = FormManager.DrawModel(this, m_tex_model, path, null, -1);
        if (m_model != null)
        {
            NGUITools.SetLayer(m_model, LayerMask.NameToLayer("EffectLayer"));
        }
    }

    public void UnInit()
    {
        if (m_model != null)
        {
            Destroy(m_model);
            m_model = null;
        }
    }
}
