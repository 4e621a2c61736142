using UnityEngine;

// One actor of a cut scene; the director finds it by its object name (the actor id).
public class CinematicActor : MonoBehaviour
{
    public string actorName = string.Empty;
}
