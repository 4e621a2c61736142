using UnityEngine;

public class RenderSFXComponent : MonoBehaviour
{
}
