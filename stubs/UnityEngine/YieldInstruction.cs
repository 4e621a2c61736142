// Stand-in for the Unity engine: YieldInstruction and the waits a coroutine can yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
