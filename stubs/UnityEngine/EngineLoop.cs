// Stand-in for the Unity engine: the frame loop. The start calls EngineLoop.RunFrame(deltaTime) once a frame;
// it advances Time and runs Start for new components, Update, Invoke/InvokeRepeating, coroutines, LateUpdate,
// end-of-frame coroutines, the pending Destroy calls and scene loads. AllObjects and RootObjects list the
// scene's objects; QuitRequested turns true when the code calls Application.Quit.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        sealed class PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();

        public static bool QuitRequested { get; internal set; }

        public static GameObject[] AllObjects
        {
            get { return s_Objects.ToArray(); }
        }

        public static GameObject[] RootObjects
        {
            get
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in s_Objects)
                {
                    if (ReferenceEquals(go.transform.m_Parent, null)) roots.Add(go);
                }
                return roots.ToArray();
            }
        }

        public static void RunFrame(float deltaTime)
        {
            // The deltaTime is used exactly as passed, with no cap, while Unity clamps
            // Time.deltaTime to Time.maximumDeltaTime.
            float scaled = deltaTime * Time.timeScale;
            Time.frameCount = Time.frameCount + 1;
            Time.unscaledDeltaTime = deltaTime;
            // In this stub, realtimeSinceStartup is only the sum of the passed deltaTime values,
            // whereas Unity reads it from the real clock.
            Time.realtimeSinceStartup = Time.realtimeSinceStartup + deltaTime;
            Time.deltaTime = scaled;
            Time.time = Time.time + scaled;

            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_Started && mb.isActiveAndEnabled) Lifecycle.Start(mb);
            }
            // This loop runs no FixedUpdate step, so FixedUpdate methods are never called, unlike
            // Unity's fixed-timestep updates.
            Message(behaviours, "Update");
            RunInvokes();
            RunCoroutines(false);
            Message(behaviours, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            SceneManagement.SceneManager.StepLoads();
        }

        static void Message(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started && mb.isActiveAndEnabled) Lifecycle.Call(mb, message);
            }
        }

        internal static void AddObject(GameObject go) { s_Objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.ToArray(); }

        internal static void AddBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            return StartCoroutine(owner, routine, methodName, false);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName, bool nested)
        {
            if (routine == null) return null;
            if (!nested && (owner.m_Destroyed || !owner.gameObject.activeInHierarchy))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!", owner);
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            s_Coroutines.Add(c);
            c.Step();
            if (c.m_Done) s_Coroutines.Remove(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!ReferenceEquals(c.m_Owner, owner)) continue;
                if ((routine != null && ReferenceEquals(c.m_Routine, routine)) || (coroutine != null && ReferenceEquals(c, coroutine))
                    || (methodName != null && c.m_MethodName == methodName))
                {
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            for (int i = s_Coroutines.Count - 1; i >= 0; i--)
            {
                Coroutine c = s_Coroutines[i];
                if (!ReferenceEquals(c.m_Owner, owner)) continue;
                c.m_Done = true;
                s_Coroutines.RemoveAt(i);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Owner.m_Destroyed) c.m_Done = true;
                if (c.Ready(endOfFrame)) c.Step();
                if (c.m_Done) s_Coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            InvokeEntry e = new InvokeEntry();
            e.Owner = owner;
            e.Method = method;
            e.Time = Time.time + time;
            e.Repeat = repeat;
            s_Invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e)) continue;
                if (e.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (Time.time < e.Time) continue;
                if (e.Repeat > 0f) e.Time += e.Repeat;
                else s_Invokes.Remove(e);
                MethodInfo m = Lifecycle.FindMethod(e.Owner.GetType(), e.Method, null);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                Lifecycle.Invoke(e.Owner, m, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            PendingDestroy p = new PendingDestroy();
            p.Target = obj;
            p.Time = Time.time + t;
            s_Destroys.Add(p);
        }

        static void RunDestroys()
        {
            foreach (PendingDestroy p in s_Destroys.ToArray())
            {
                if (p.Time > Time.time) continue;
                s_Destroys.Remove(p);
                DestroyNow(p.Target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Lifecycle.Deactivated(go);
                DestroyTree(go);
                Transform parent = go.transform.m_Parent;
                if (!ReferenceEquals(parent, null)) parent.m_Children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Lifecycle.Disable(mb);
                    Forget(mb);
                    if (mb.m_Awoken) Lifecycle.Call(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                if (!ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null) continue;
                Forget(mb);
                if (mb.m_Awoken) Lifecycle.Call(mb, "OnDestroy");
            }
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        static void Forget(MonoBehaviour mb)
        {
            StopAllCoroutines(mb);
            CancelInvoke(mb, null);
            s_Behaviours.Remove(mb);
        }
    }
}
