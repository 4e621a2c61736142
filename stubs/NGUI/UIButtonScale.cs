// Stand-in for NGUI: UIButtonScale, which scales a button while it is pressed or hovered. Nothing is drawn, so it only
// keeps its enabled flag.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
