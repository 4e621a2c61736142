using UnityEngine;

public class RemotePlayerComponent : MonoBehaviour
{
}
