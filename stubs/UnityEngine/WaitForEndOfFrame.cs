// Stand-in for the Unity engine: WaitForEndOfFrame, resumed after LateUpdate of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
