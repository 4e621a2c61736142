/*
 * Slows every animation under the unit root for a set time, with factor and duration given in
 * tenths, and restores normal speed when the time runs out.
 */
using UnityEngine;

public class SlowMotion : MonoBehaviour
{
    public float slowFactor
    {
        set { m_slowFactor = value; }
        get { return m_slowFactor;  }
    }

    public float m_slowDuration;
    public float m_slowFactor = 1.0f;

    /// <summary>
    /// A request is ignored while one is running. Factor 5 with duration 20 sets speed 0.5 for 2
    /// seconds, and slowFactor keeps the raw 5 meanwhile.
    /// </summary>
    public void StartSlowMotion(uint factor, uint duration, bool canStart)
    {
		//逻辑bug2962176 descn该技能不能重复触发，下同
        if (canStart && m_slowDuration == 0)
        {
			slowFactor = factor;
			m_slowDuration += duration/10.0f;
			SetAnimationSlow(slowFactor/10);
        }
    }

    void Update()
    {
        if (m_slowDuration > 0)
        {
            // Counts down with RealTime.deltaTime. On reaching zero it clamps to 0, so new
            // requests are accepted again, and sets speed back to 1.
            m_slowDuration -= RealTime.deltaTime;
            if (m_slowDuration <= 0)
            {
                m_slowDuration = 0;
                slowFactor = 1.0f;
				SetAnimationSlow(slowFactor);
            }
        }
    }

	public void SetAnimationSlow(float slowfactor)
	{
		//bug2978213
		UnitController [] controllers = AppGame.Instance._UnitRoot.GetComponentsInChildren<UnitController>(true);
		// GetComponentsInChildren(true) also includes controllers on inactive objects, so their
		// animation states are set too.
		for (int i=0;i<controllers.Length;i++)
		{
			for (int j=0;j<controllers[i].m_AnimationComponent.m_animations.Length;j++)
			{
				Animation anim = controllers[i].m_AnimationComponent.m_animations [j];
				foreach (AnimationState animState in anim)
				{
					animState.speed = slowfactor;
				}
			}
		}
	}
}
