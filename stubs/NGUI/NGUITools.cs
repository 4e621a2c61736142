// Stand-in for NGUI: NGUITools, helpers that work on the engine stand-in's object tree.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent != null ? parent.transform : null, false);
        go.name = prefab.name;
        if (parent != null) go.layer = parent.layer;
        return go;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        GameObject child = new GameObject("Sprite");
        child.layer = go.layer;
        child.transform.SetParent(go.transform, false);
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static void Destroy(Object obj)
    {
        if (obj != null) Object.Destroy(obj);
    }

    public static Vector2 GetWindowSize()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>
    /// This stub does nothing here, unlike NGUI, which tells the widgets under go that their parent
    /// changed.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go) { }
}
