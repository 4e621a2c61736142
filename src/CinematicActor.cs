using UnityEngine;

public class CinematicActor : MonoBehaviour
{
}
