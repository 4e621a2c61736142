using UnityEngine;

public class CharacterOnMountModel : MonoBehaviour
{
}
