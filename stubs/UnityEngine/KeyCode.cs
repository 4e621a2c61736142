// Stand-in for the Unity engine: the KeyCode enum.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0
    }
}
