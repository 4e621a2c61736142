using UnityEngine;

// The scene object of a world object (Locatable). AppGame.SpawnGameObject adds the controller for
// the object's type and then hands it its Locatable, which starts the controller's parts.
public class LocatableController : MonoBehaviour
{
    public const float DEFAULT_ICON_HEIGHT = 2.2f;

    private Locatable m_locatable;
    protected bool m_bLogicActive = true;
    protected bool m_bShowModel = true;
    protected bool m_bShowName = true;
    protected bool m_bShowShadow = true;

    public Locatable _locatable
    {
        get { return m_locatable; }
        set
        {
            m_locatable = value;
            if (value != null)
            {
                if (value.m_orientation != 0f)
                {
                    transform.rotation = Quaternion.Euler(0f, value.m_orientation, 0f);
                }
                OnLocatableSet();
            }
        }
    }

    protected virtual void OnLocatableSet()
    {
    }

    public T GetLocatable<T>() where T : Locatable
    {
        return m_locatable as T;
    }

    public ulong MyGuid
    {
        get { return m_locatable != null ? m_locatable.Guid : 0UL; }
    }

    // A move takes the object's flag on the minimap and the area map with it.
    public Vector3 PositionReal
    {
        get { return transform.position; }
        set
        {
            transform.position = value;
            if (MiniMapTable.Instance != null)
            {
                MiniMapTable.Instance.UpdateLocatable(this);
            }
        }
    }

    public Quaternion RotationReal
    {
        get { return transform.rotation; }
        set
        {
            transform.rotation = value;
            if (MiniMapTable.Instance != null)
            {
                MiniMapTable.Instance.UpdateLocatable(this);
            }
        }
    }

    public bool IsLogicActive
    {
        get { return m_bLogicActive; }
    }

    public virtual bool IsDead()
    {
        return false;
    }

    // Only active, shown objects can be picked; a prototype id of 0 takes any.
    public virtual bool CanBeTarget(uint protoId)
    {
        return m_bLogicActive && m_bShowModel && gameObject.activeInHierarchy && (protoId == 0 || GetProtoId() == protoId);
    }

    public virtual uint GetProtoId()
    {
        return 0;
    }

    public virtual float GetUnitIconHeight()
    {
        return DEFAULT_ICON_HEIGHT;
    }

    public void GetUnitIconPos(ref Vector3 pos)
    {
        pos = transform.position + new Vector3(0f, GetUnitIconHeight(), 0f);
    }

    // An inactive object stays in the scene but takes no part in the game.
    public virtual void SetLogicActive(bool active)
    {
        m_bLogicActive = active;
        gameObject.SetActive(active);
    }

    public void ShadowVisible(bool visible)
    {
        m_bShowShadow = visible;
    }

    public void ShowSelf(bool showModel, bool showName)
    {
        ShowSelf(showModel, showName, true);
    }

    public virtual void ShowSelf(bool showModel, bool showName, bool showShadow)
    {
        m_bShowModel = showModel;
        m_bShowName = showName;
        m_bShowShadow = showShadow;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            renderers[i].enabled = showModel;
        }
    }
}
