// Stand-in for the Unity engine: the RuntimePlatform enum.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }
}
