using UnityEngine;

public class TeamFollowTargetComponent : MonoBehaviour
{
}
