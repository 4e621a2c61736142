// Stand-in for the Unity engine: Touch. There is no touch screen here; Input.touchCount is 0.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}
