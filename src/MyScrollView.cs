/*
 * Subclass of NGUI's UIScrollView that adds no members of its own.
 */
using UnityEngine;

internal class MyScrollView : UIScrollView
{
}
