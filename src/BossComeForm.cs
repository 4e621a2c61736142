/*
 * Pops up a boss arrival notice that slides its background in on open, fills the boss name and
 * level from a command string array, and can close itself after a delay. Clicking it raises a flag
 * on the camera controller.
 */
using UnityEngine;
using System.Collections;
using ZalleVik;
using System.Collections.Generic;
public class BossComeForm : TableForm
{
    public GameObject bk;
    public UILabel lblName;
    public UILabel lbllv;
    public TweenScale m_tween;
    public TweenAlpha m_tweenAlpha;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BOSS_COME;
    }

    protected override void Awake()
    {
        base.Awake();
        AddAnim(bk, 0.4f, 0, new Vector3(800,-255,0));
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void Update()
    {
        base.Update();
    
    }


    /// <summary>
    /// Needs at least four entries: index 1 is a numeric string id for the name, index 2 is the
    /// level text, and index 3 must parse as a float or Parse throws.
    /// </summary>
    public void ShowInfo(string[] commands)
    {
        uint bossid = uint.Parse(commands[1]);
        float bossTime = float.Parse(commands[3]);
        lblName.text = DataManager.GetStringLangById(bossid);
        lbllv.text = string.Format(DataManager.GetStringLangById(510000587), commands[2]);
    }

    /// <summary>
    /// Only runs when started as a coroutine; it closes the form after the given number of seconds.
    /// </summary>
    public IEnumerator WaitExc(float time)
    {
        yield return new WaitForSeconds(time);
        Close();
    }

   

    private void OnClick()
    { 
        CameraController.Instance.IsClickBossComeForm=true;

    }

    


}
