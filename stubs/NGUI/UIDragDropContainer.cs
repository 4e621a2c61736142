// Stand-in for NGUI: UIDragDropContainer, an object that items dropped on it (or on its children) are moved into.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}
