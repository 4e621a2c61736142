/*
 * Plays one of two celebratory particle effects, small or big, and closes the form when the chosen
 * effect's main particle system stops. Awake collects the particle systems of each effect into its
 * own list. OnOpen stops every system in both lists, Play restarts only the chosen list, and
 * Update closes the form once the matching main system reports that it has stopped.
 */
using UnityEngine;

using System.Collections.Generic;

using ZalleVik;

/// <summary>
/// 祝贺用烟花界面
/// </summary>
public class FlowerForm : Form
{
    /// <summary>
    /// 小型烟花
    /// </summary>
    public GameObject m_flowerVFX;
    /// <summary>
    /// 大型烟花
    /// </summary>
    public GameObject m_flowerVFX_Big;
    
    /// <summary>
    /// 小烟花主特效，用于控制关闭界面
    /// </summary>
    public ParticleSystem m_MainFlowerSmall;
    /// <summary>
    /// 大烟花主特效，用于控制关闭界面
    /// </summary>
    public ParticleSystem m_MainFlowerBig;

    /// <summary>
    /// Systems of the small effect, filled once in Awake.
    /// </summary>
    private List<ParticleSystem> ps;
    private List<ParticleSystem> ps_big;
    
    [HideInInspector]
    public bool m_useBig;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FLOWERS;
    }

    protected override void Awake()
    {
        base.Awake();
        GetVFX(m_flowerVFX, ref ps);
        GetVFX(m_flowerVFX_Big, ref ps_big);
    }

    private void GetVFX(GameObject go, ref List<ParticleSystem> pss)
    {
        // The list is always replaced, so it is empty rather than null when no effect object is
        // assigned.
        pss = new List<ParticleSystem>();
        if (go == null)
            return;
        ParticleSystem[] allps = go.GetComponentsInChildren<ParticleSystem>();
        var rootps = go.GetComponent<ParticleSystem>();
        if (rootps != null)
        {
            pss.Add(rootps);
        }

        if (allps != null)
            foreach (var i in allps)
            {
                pss.Add(i);
            }
    }    

    private void PlayVFX(List<ParticleSystem> ps)
    {
        foreach (var i in ps)
        {
            // Stopping before playing restarts a system from its beginning, even if it was already
            // running.
            i.Stop();
            i.Play();
        }
    }

    private void StopVFX(List<ParticleSystem> ps)
    {
        foreach (var i in ps)
        {
            i.Stop();
        }
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        StopVFX(ps);
        StopVFX(ps_big);
    }

    /// <summary>
    /// Needs to be called in the same frame as Open. OnOpen leaves every system stopped, and Update
    /// closes the form as soon as the chosen main system is stopped.
    /// </summary>
    public void Play(bool useBig)
    {
        m_useBig = useBig;
        if (m_useBig)
        {
            PlayVFX(ps_big);
        }
        else
        {
            PlayVFX(ps);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }


    protected override void Update()
    {
        base.Update();

        // && binds tighter than ||, so only the main system that matches m_useBig is checked.
        if (m_useBig && m_MainFlowerBig.isStopped || !m_useBig && m_MainFlowerSmall.isStopped)
        {
            Close();
        }
    }

}
