/*
 * Empty component with no behaviour of its own; objects can only carry it or look it up.
 */
using UnityEngine;

public class DepthBlur : MonoBehaviour
{
}
