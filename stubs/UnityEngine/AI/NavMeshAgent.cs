// Stand-in for the Unity engine: NavMeshAgent; the code only switches it off.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
    }
}
