// Stand-in for the Unity engine: CharacterController. With no colliders, a move is the whole motion.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            if (enabled) transform.position += motion;
        }
    }
}
