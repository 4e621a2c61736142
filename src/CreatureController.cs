/*
 * Controls a creature's scene object. When its Creature is set, it makes sure the render and
 * fashion components exist and puts on the body model from the creature's template. It also tints
 * the creature red briefly, shows the name on request, and turns the creature to the hero in
 * dialog pose or back to idle for chat scenes. Two coroutines start or end a chat after half a
 * second and then clear AutomatManager's chat flag.
 */
using System.Collections;
using UnityEngine;

// A creature in the scene.
public class CreatureController : UnitController
{
    public const float OUTLINE_TIME = 0.2f;
    public const float CHAT_SCENE_DELAY = 0.5f;

    public bool InIdle;

    public Creature m_Creature
    {
        get { return GetLocatable<Creature>(); }
    }

    protected override void OnLocatableSet()
    {
        base.OnLocatableSet();
        if (GetComponent<RenderSFXComponent>() == null)
        {
            gameObject.AddComponent<RenderSFXComponent>();
        }
        FashionComponet fashion = GetComponent<FashionComponet>();
        if (fashion == null)
        {
            fashion = gameObject.AddComponent<FashionComponet>();
        }
        // A model id of 0, from a missing creature or template, leaves the body unchanged.
        uint modelId = GetModelId();
        if (modelId != 0)
        {
            fashion.SetBody(modelId);
        }
    }

    protected virtual uint GetModelId()
    {
        Creature creature = m_Creature;
        return creature != null && creature.m_CreatureProto != null ? creature.m_CreatureProto.ModelID : 0u;
    }

    public override uint GetProtoId()
    {
        Creature creature = m_Creature;
        return creature != null ? creature.m_templateId : 0u;
    }

    // The creature flashes red when hit.
    public void OutlineRed()
    {
        RenderSFXComponent render = GetComponent<RenderSFXComponent>();
        // The IsRed check means a hit during the 0.2 s tint starts no second timer.
        if (render != null && !render.IsRed)
        {
            render.StartRed(1);
            StartCoroutine(EndOutlineRed(render));
        }
    }

    private IEnumerator EndOutlineRed(RenderSFXComponent render)
    {
        yield return new WaitForSeconds(OUTLINE_TIME);
        render.StartRed(0);
    }

    public void ShowCreatureUnitName()
    {
        m_bShowName = true;
    }

    public bool IsShowName
    {
        get { return m_bShowName; }
    }

    // The creature turns to the hero and talks.
    public void BeginChatScene()
    {
        if (Hero.MyHero.Controller != null)
        {
            FaceToTarget(Hero.MyHero.Controller);
        }
        if (m_AnimationComponent != null)
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_DIALOG);
        }
    }

    public void EndChatScene()
    {
        // A dead creature keeps its current state instead of returning to idle.
        if (m_AnimationComponent != null && !IsDead())
        {
            m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
        }
    }

    /// <summary>
    /// Acts on the given creature, which may differ from this one, and clears the chat flag only
    /// after the delay.
    /// </summary>
    public IEnumerator WaitBeginChatScene2(CreatureController creature)
    {
        yield return new WaitForSeconds(CHAT_SCENE_DELAY);
        creature.BeginChatScene();
        AutomatManager.isPlayChatScene = false;
    }

    public IEnumerator WaitEndChatScene2(CreatureController creature)
    {
        yield return new WaitForSeconds(CHAT_SCENE_DELAY);
        creature.EndChatScene();
        AutomatManager.isPlayChatScene = false;
    }
}
