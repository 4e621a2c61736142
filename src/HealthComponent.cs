using UnityEngine;

public class HealthComponent : MonoBehaviour
{
}
