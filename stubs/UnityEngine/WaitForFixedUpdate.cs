// Stand-in for the Unity engine: WaitForFixedUpdate, resumed on the next frame.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
