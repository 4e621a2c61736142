using UnityEngine;

// Tints a creature red while it is marked (a wild boss on the rampage).
public class RenderSFXComponent : MonoBehaviour
{
    public static readonly Color RedColor = new Color(1f, 0.3f, 0.3f, 1f);

    private bool m_red;

    public bool IsRed
    {
        get { return m_red; }
    }

    public void StartRed(int active)
    {
        m_red = active != 0;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            if (renderers[i].material != null && renderers[i].material.HasProperty("_Color"))
            {
                renderers[i].material.color = m_red ? RedColor : Color.white;
            }
        }
    }
}
