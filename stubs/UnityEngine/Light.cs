// Stand-in for the Unity engine: Light; keeps its settings, lights nothing.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }
}
