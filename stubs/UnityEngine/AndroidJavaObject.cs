// Stand-in for the Unity engine: AndroidJavaObject. There is no Java here: calls do nothing and return
// defaults: an empty string, an empty Java object, or the type's default value.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        static T Default<T>()
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("");
            return default(T);
        }

        public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return Default<T>(); }
        public void Dispose() { }
    }
}
