using UnityEngine;

public class LocatableController : MonoBehaviour
{
}
