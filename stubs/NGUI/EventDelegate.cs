// Stand-in for NGUI: EventDelegate, a callback (a delegate, or a method named on a component) that widgets keep in lists and call.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;

    [NonSerialized] Callback mCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        if (call != null && call.Target is MonoBehaviour)
        {
            target = (MonoBehaviour)call.Target;
            methodName = call.Method.Name;
        }
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null)
            {
                m.Invoke(target, null);
                return true;
            }
        }
        Debug.LogError("EventDelegate: " + target.GetType() + " has no method " + methodName + "()");
        return false;
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        if (other == null) return false;
        if (mCallback != null && other.mCallback != null) return mCallback.Equals(other.mCallback);
        return target == other.target && methodName == other.methodName;
    }

    public override int GetHashCode() { return methodName == null ? 0 : methodName.GetHashCode(); }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null) del.Execute();
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        // This stub returns a fresh delegate that isn't in the list, both for a null list and for
        // a duplicate. NGUI instead returns the delegate already listed, or logs a warning and
        // returns null for a null list.
        if (list == null) return del;
        if (!list.Contains(del)) list.Add(del);
        return del;
    }
}
