using UnityEngine;

public class CharacterModel : MonoBehaviour
{
}
