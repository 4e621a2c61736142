/*
 * On Awake, gathers this object and all its active descendants, then static-batches them under the
 * first entry, which is this object itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneBatching : MonoBehaviour
{
    public GameObject[] gos;

    void Awake()
    {
        List<GameObject> children = new List<GameObject>();
        Transform[] transforms = gameObject.transform.GetComponentsInChildren<Transform>();
        foreach (Transform child in transforms)
        {
            children.Add(child.gameObject);
        }
        gos = children.ToArray();
        StaticBatchingUtility.Combine(gos, gos[0]);
    }
}
