// Stand-in for NGUI: UIAnchor, which pins an object to a side of the screen. The screen is not drawn, so it only keeps
// its enabled flag.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
