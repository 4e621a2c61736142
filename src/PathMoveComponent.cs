using UnityEngine;

public class PathMoveComponent : MonoBehaviour
{
}
