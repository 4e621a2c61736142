// Stand-in for NGUI: UIDrawCall, the batch a widget is drawn in. Nothing is drawn, so no widget has one.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    public int renderQueue { get; set; }
}
