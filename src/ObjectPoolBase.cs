using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

/// <summary>
/// Pools components through callbacks supplied by the caller: create builds a new object, enter
/// runs on every object handed out, and delete disposes of objects on Release. Each object sits in
/// one of two lists, free or used, and moves between them through CreateObj and FreeObj.
/// </summary>
public class ObjectPoolBase<T> where T : Component
{
    public delegate T CreateFunc();
    public delegate void ObjFunc(T obj);

    private CreateFunc m_Create;
    private ObjFunc m_Enter;
    private ObjFunc m_Delete;
    private List<T> m_Free = new List<T>();
    private List<T> m_Used = new List<T>();

    public ObjectPoolBase(CreateFunc create, ObjFunc enter, ObjFunc delete)
    {
        m_Create = create;
        m_Enter = enter;
        m_Delete = delete;
    }

    public T CreateObj()
    {
        T obj = null;
        // Reuses the most recently freed object and skips ones that have been destroyed.
        while (m_Free.Count > 0 && obj == null)
        {
            obj = m_Free[m_Free.Count - 1];
            m_Free.RemoveAt(m_Free.Count - 1);
        }
        if (obj == null && m_Create != null)
        {
            obj = m_Create();
        }
        if (obj == null)
        {
            // Returns null when nothing is free and create is missing or returns null.
            return null;
        }
        m_Used.Add(obj);
        if (m_Enter != null)
        {
            m_Enter(obj);
        }
        return obj;
    }

    public void FreeObj(T obj)
    {
        // Objects not currently handed out, including ones already freed, are ignored.
        if (obj == null || !m_Used.Remove(obj))
        {
            return;
        }
        Form form = obj as Form;
        // Forms are closed; other components only have their GameObject deactivated.
        if (form != null)
        {
            form.Close();
        }
        else
        {
            obj.gameObject.SetActive(false);
        }
        m_Free.Add(obj);
    }

    public void Release()
    {
        // Both lists are emptied before delete runs on each object, so the pool holds nothing
        // afterwards.
        List<T> all = new List<T>(m_Used);
        all.AddRange(m_Free);
        m_Used.Clear();
        m_Free.Clear();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i] != null && m_Delete != null)
            {
                m_Delete(all[i]);
            }
        }
    }
}
