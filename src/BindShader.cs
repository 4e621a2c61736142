/*
 * Holds an Inspector-assigned array of shaders on a GameObject, with no behaviour.
 */
using UnityEngine;

public class BindShader : MonoBehaviour
{
    public Shader[] usingShader;
}
