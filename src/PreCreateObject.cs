/*
 * Fills the object pool on Awake by creating each listed prefab m_number times at the origin.
 */
using UnityEngine;

public class PreCreateObject : MonoBehaviour
{
    [System.Serializable]
    public class PrefabData
    {
        public int m_number;
        public GameObject m_prefab;
    }

    public PrefabData[] m_Data;

	 void Awake ()
     {
         foreach (var data in m_Data)
         {
             // A count of zero or less creates nothing for that entry.
             for (int i = 0, j = data.m_number; i < j; ++i)
             {
                 ObjectPool.Instance.PreCreateObject(data.m_prefab,Vector3.zero);
             }
         }
     }
}
