/*
 * Holds water rendering settings: a mode that defaults to Both and a render texture switch that
 * defaults to on.
 */
using UnityEngine;

public class MirroWater : MonoBehaviour
{
    public enum WaterMode
    {
        Refractive,
        Both,
    }

    public WaterMode m_WaterMode = WaterMode.Both;
    public bool m_UseRenderTexture = true;

    public void SetUseRenderTexture(bool use)
    {
        m_UseRenderTexture = use;
    }
}
