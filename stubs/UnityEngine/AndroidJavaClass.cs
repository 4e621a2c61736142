// Stand-in for the Unity engine: AndroidJavaClass. There is no Java here: calls do nothing and return defaults.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
