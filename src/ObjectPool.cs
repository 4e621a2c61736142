/*
 * Recycles instances of prefabs. CreateObject reuses a parked instance of the same prefab, or
 * instantiates a new one and records which prefab it came from. DestroyObject parks recorded
 * instances, inactive, in their prefab's free list and destroys any other object. DestroyAllObject
 * destroys only parked instances, so objects still in use stay recorded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    private static ObjectPool mInstance = new ObjectPool();

    public static ObjectPool Instance
    {
        get { return mInstance; }
    }

    /// <summary>
    /// Parked, inactive instances, listed per prefab.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> m_FreeObjects = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Every instance this pool instantiated, mapped to its prefab.
    /// </summary>
    private Dictionary<GameObject, GameObject> m_PrefabOf = new Dictionary<GameObject, GameObject>();

    public GameObject CreateObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject go = null;
        List<GameObject> free;
        if (m_FreeObjects.TryGetValue(prefab, out free))
        {
            // Pops from the end of the list and skips entries Unity has already destroyed, which
            // compare equal to null.
            while (free.Count > 0 && go == null)
            {
                go = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
        }
        if (go == null)
        {
            go = Object.Instantiate(prefab);
            m_PrefabOf[go] = prefab;
        }
        // Whether reused or new, the object is detached from any parent and placed afresh before
        // it is activated.
        go.transform.parent = null;
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Instantiates one instance and parks it at once, so a later CreateObject can reuse it.
    /// </summary>
    public void PreCreateObject(GameObject prefab, Vector3 position)
    {
        GameObject go = CreateObject(prefab, position, Quaternion.identity);
        DestroyObject(go);
    }

    public void DestroyObject(GameObject go)
    {
        DestroyObject(go, false);
    }

    public void DestroyObject(GameObject go, bool isResetParent)
    {
        if (go == null)
        {
            return;
        }
        GameObject prefab;
        // A recorded instance whose prefab is gone falls through and is destroyed.
        if (m_PrefabOf.TryGetValue(go, out prefab) && prefab != null)
        {
            List<GameObject> free;
            if (!m_FreeObjects.TryGetValue(prefab, out free))
            {
                free = new List<GameObject>();
                m_FreeObjects.Add(prefab, free);
            }
            // Parking the same object twice is ignored, so it cannot be handed out twice.
            if (!free.Contains(go))
            {
                go.SetActive(false);
                // Without isResetParent, the parked object keeps its parent.
                if (isResetParent)
                {
                    go.transform.parent = null;
                }
                free.Add(go);
            }
            return;
        }
        m_PrefabOf.Remove(go);
        Object.Destroy(go);
    }

    public void DestroyAllObject()
    {
        foreach (List<GameObject> free in m_FreeObjects.Values)
        {
            for (int i = 0; i < free.Count; i++)
            {
                if (free[i] != null)
                {
                    m_PrefabOf.Remove(free[i]);
                    Object.Destroy(free[i]);
                }
            }
        }
        m_FreeObjects.Clear();
    }
}
