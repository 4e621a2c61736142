// Stand-in for the Unity engine: UnityAction, the engine's callback delegates.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
