/*
 * Holds an inspector-editable shadowMode integer, which defaults to 1.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShaderModel : MonoBehaviour {

    public int shadowMode = 1;
}
