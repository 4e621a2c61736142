/*
 * Component that stores a blur centre, defaulting to (0.5, 0.5); InitCenter replaces it.
 */
using UnityEngine;

public class RadialBlur : MonoBehaviour
{
    public Vector2 m_Center = new Vector2(0.5f, 0.5f);

    public void InitCenter(float x, float y)
    {
        m_Center = new Vector2(x, y);
    }
}
