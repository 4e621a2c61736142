// Stand-in for NGUI: UILocalize, which marks a label whose text comes from a localization key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
}
