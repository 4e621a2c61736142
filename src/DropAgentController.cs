/*
 * Controller of a dropped item. It is a valid target only when the DropItem exists, is selectable
 * and passes the base checks, and it owns one ground effect handle.
 */
using UnityEngine;

// An item on the ground. It glows while the hero may pick it up.
public class DropAgentController : LocatableController
{
    public const string DROP_EFFECT = "sfx_drop_item";

    /// <summary>
    /// -1 stands for no effect played yet. BeginPlayerEffect removes the old effect before playing
    /// again, so at most one handle is kept.
    /// </summary>
    private long m_effectHandle = -1;

    public DropItem m_DropItem
    {
        get { return GetLocatable<DropItem>(); }
    }

    public override bool CanBeTarget(uint protoId)
    {
        DropItem item = m_DropItem;
        return item != null && item.canSelect && base.CanBeTarget(protoId);
    }

    public void BeginPlayerEffect()
    {
        EffectManager.Instance.RemoveEffect(m_effectHandle);
        m_effectHandle = EffectManager.Instance.PlayEffect(this, DROP_EFFECT, gameObject, true);
    }

    void OnDestroy()
    {
        EffectManager.Instance.RemoveEffect(m_effectHandle);
    }
}
