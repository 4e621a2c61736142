// Stand-in for the Unity engine: the AnisotropicFiltering enum.
namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1
    }
}
