/*
 * Runs the pre-match arena screen in one of two modes chosen by the static isShowFightAnim, which
 * SetEnemyData sets together with the opponent's name and class. In fight mode, OnOpen draws the
 * hero's and the opponent's models into UI textures and starts WaitToShowVS. That coroutine plays
 * a VS banner and a 3-2-1 countdown, closes the form and destroys the models. In queue mode,
 * OnOpen sends a join request and ShowTime refreshes the remaining time each second until
 * EnsureQuit clears forms back to the main view. ShowPKInfo and DontShowInfo drive two
 * ShowPlayerInfo cards, and OnClose stops the timer and destroys any leftover models.
 */
using System.Collections;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class ShowPKForm : TableForm
{
    /// <summary>
    /// These are static so SetEnemyData can set them without an instance; OnOpen reads all three to
    /// pick the mode and draw the opponent.
    /// </summary>
    public static bool isShowFightAnim = false;
    public static string enemyName;
    public static uint enemyClass;
    /// <summary>
    /// Assigned in OnOpen and reset to null in OnClose.
    /// </summary>
    public static ShowPKForm Instance;
    public static void SetEnemyData(bool isShowFightAnimm, string enemyNamee, uint enemyClasss)
    {
        isShowFightAnim = isShowFightAnimm;
        enemyName = enemyNamee;
        enemyClass = enemyClasss;
    }

    public GameObject fightObj;
    //主角模型的根节点物件
    public FashionComponet rootMineHero;

    //PK对手
    public FashionComponet rootEnemyHero;

    //是主角模型
    public UITexture m_tex_model_MineHero;

    //是PK对手的模型
    public UITexture m_tex_model_EnemyHero;

    //主角名字
    public UILabel mineHeroName;
    //对手名字
    public UILabel enemyHeroName;
    public GameObject objVS;
    public GameObject numObj;

    public UISprite sprNum;

    public GameObject matchObj;

    public UILabel timeRemain;

    public GameObject MineHeroObj;
    public GameObject EnemyHeroObj;

    public ShowPlayerInfo nowHero;
    public ShowPlayerInfo enemyHero;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SHOW_PK_FORM;
    }

    public UILabel lbl_MatchingTime;
    /// <summary>
    /// Compared with Hero.MyHero.GameServerTime in Update and ShowMatchingTime, so it holds a time
    /// on the same scale.
    /// </summary>
    public int m_MatchingTime;

    /// <summary>
    /// Grows by 500 on each DrawPlayerModel call and is not reset in this class. The first model
    /// lands at (500,500), the second at (1000,1000), and models from later opens keep moving
    /// further out.
    /// </summary>
    private float hight = 0;//高度
    /// <summary>
    /// 加载完的回调
    /// </summary>
    private void LoadMineFinished(GameObject obj)
    {
        // Passed as the load callback to SetBody, SetHair and SetWeapon. It prefers the ui_idle
        // clip, falls back to idle, and leaves the pose alone when neither clip exists; StopAll
        // halts any other playing clip first.
        if (obj != null)
        {
            Animation anim = obj.gameObject.GetComponentInChildren<Animation>();
            if (anim != null && anim.GetClip("ui_idle") != null)
            {
                anim.Play("ui_idle", PlayMode.StopAll);
            }
            else if (anim != null && anim.GetClip("idle") != null)
            {
                anim.Play("idle", PlayMode.StopAll);
            }
            //改变生成模型特效相机的层级
            NGUITools.SetLayer(obj, LayerMask.NameToLayer("EffectLayer"));
        }
    }

    /// <summary>
    /// 加载完的回调
    /// </summary>
    private void LoadEnemyFinished(GameObject obj)
    {
        // Same steps as LoadMineFinished, used for the opponent's model.
        if (obj != null)
        {
            Animation anim = obj.gameObject.GetComponentInChildren<Animation>();
            if (anim != null && anim.GetClip("ui_idle") != null)
            {
                anim.Play("ui_idle", PlayMode.StopAll);
            }
            else if (anim != null && anim.GetClip("idle") != null)
            {
                anim.Play("idle", PlayMode.StopAll);
            }
            //改变生成模型特效相机的层级
            NGUITools.SetLayer(obj, LayerMask.NameToLayer("EffectLayer"));
        }
    }
    protected override void  OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is hidden are dropped.
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.PVP_ARENA_TYPE)
        {
        }
    }
    protected override  void OnOpen()
    {
        AudioController.Play("ui_16");
        Instance = this;
        base.OnOpen();
        // SetEnemyData has to run before the form opens, because this flag decides between the
        // fight intro and the matching queue.
        if (isShowFightAnim)
        {
            fightObj.SetActive(true);
            matchObj.SetActive(false);
            objVS.SetActive(false);
            numObj.SetActive(false);
            // Models left from an earlier open are destroyed before new ones are drawn, so
            // reopening does not stack copies.
            if (MineHeroObj != null)
            {
                DestroyImmediate(MineHeroObj);
                MineHeroObj = null;
            }
            if (EnemyHeroObj != null)
            {
                DestroyImmediate(EnemyHeroObj);
                EnemyHeroObj = null;
            }
            // The hero's look is read from values 27, 26 and 17 and passed in the body, hair,
            // weapon order that DrawPlayerModel takes.
            MineHeroObj = DrawPlayerModel(m_tex_model_MineHero,
                 rootMineHero, LoadMineFinished, (uint)Hero.MyHero.GetI32Value(27u),
                   (uint)Hero.MyHero.GetI32Value(26u), (uint)Hero.MyHero.GetI32Value(17u));
            mineHeroName.text = Hero.MyHero.Name;
            HeroCreateInfo heroCreateInfo;
            // If enemyClass has no HeroCreateInfo template, no opponent model is drawn, but the
            // name is still set.
            if (HeroCreateInfo.mTemplateList.TryGetValue(enemyClass, out heroCreateInfo))
            {
                EnemyHeroObj = DrawPlayerModel(m_tex_model_EnemyHero,
                    rootEnemyHero, LoadEnemyFinished, heroCreateInfo.body, heroCreateInfo.hair, heroCreateInfo.weapon);
            }
            enemyHeroName.text = enemyName;
            this.StartCoroutine(WaitToShowVS());
        }
        else
        {
            // Queue mode asks the server to join, then refreshes the remaining time every second
            // until EnsureQuit or closing the form cancels it.
            Hero.MyHero.GameServerSession.m_ArenaHandler.SendJueDouChang();
            fightObj.SetActive(false);
            matchObj.SetActive(true);
            // The delay of 0 makes the first ShowTime call happen at once rather than after one
            // second.
            this.InvokeRepeating("ShowTime", 0, 1f);
        }
    }

    /// <summary>
    /// 绘制模型
    /// </summary>
    public GameObject DrawPlayerModel(UITexture m_tex_model,FashionComponet m_FashionComponet, FashionComponet.LoadFinishedCallback fun, uint body, uint hair, uint weapon)
    {
        GameObject obj;
        // The avatar and camera come from the enemy's class when drawing the enemy, otherwise
        // from the local hero's class.
        var cl = m_tex_model == m_tex_model_EnemyHero ? (int)enemyClass : Hero.MyHero.GetI32Value(16u);
        string avatarPath = DataManager.GetPlayerAvatarPath((PlayerClass)cl);
        int Camindex = DataManager.GetPlayerCameraIndex((PlayerClass)cl);
        obj = FormManager.DrawModel(this, m_tex_model, avatarPath, null, -1);
        hight += 500;  //为了和玩家角色区分高度 离得远一点
        obj.transform.localPosition = new Vector3(hight, hight, 0);
        // GetChild(0) needs the drawn object to have at least one child. That child gets a new
        // FashionComponet that loads body, hair and weapon, and each load reports to the same
        // callback.
        GameObject child = obj.transform.GetChild(0).gameObject;
        m_FashionComponet = child.AddComponent<FashionComponet>();
        m_FashionComponet.SetBody(body, fun, false);
        m_FashionComponet.SetHair(hair, fun);
        m_FashionComponet.SetWeapon(weapon, FashionComponet.weaponpoint, fun);
        return obj;
    }
    /// <summary>
    /// Timeline: the VS banner shows for 1.5 s, then daojishi_3, daojishi_2 and daojishi_1 each
    /// show for 1 s, about 4.5 s in all, before the match is started and the form closed.
    /// </summary>
    IEnumerator WaitToShowVS()
    {
        objVS.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        objVS.SetActive(false);
        numObj.SetActive(true);
        for (int i = 3; i > 0; --i)
        {
            sprNum.spriteName = string.Format("daojishi_{0}", i);
            yield return new WaitForSeconds(1f);
        }
        // The robot start request is sent only when mapInfo exists and its type is COMPETITION.
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == ((uint)EMapType.COMPETITION))
        {
            Hero.MyHero.GameServerSession.m_ArenaHandler.SendArenaStartRobot();
        }
        // If SafeClose returns false, the form is hidden by hand and the UI stack is popped back
        // to the main view.
        if (this.SafeClose() == false)
        {
            this.gameObject.SetActive(false);
            MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
        }
        // No yield follows, so auto action and model cleanup run right after the close attempt in
        // either branch.
        Hero.MyHero.IsAutoAction = true;
        if (MineHeroObj != null)
        {
            DestroyImmediate(MineHeroObj);
            MineHeroObj = null;
        }
        if (EnemyHeroObj != null)
        {
            DestroyImmediate(EnemyHeroObj);
            EnemyHeroObj = null;
        }
    }

    void ShowTime()
    {
        // A negative result is treated as seconds still to wait. For example, -90 writes 90 s into
        // the label. A value below -86400 (more than a day), or any value of zero or more, leaves
        // through EnsureQuit.
        float time = UnityHelper.GetModuleConfigBeginTimeFloat(Struct_ModuleConfig.EModule.Arena);
        if (time < 0)
        {
            if (-1f * time > 3600 * 24)
            {
                EnsureQuit(null);
            }
            else
            {
                timeRemain.text = string.Format(DataManager.GetStringLangById(510001472u), UnityHelper.floatRemainTimeString(-1f * time, false));
            }
        }
        else
        {
            EnsureQuit(null);
        }
    }

    public void ShowPKInfo(FightRandItem temp)
    {
        // Both overloads activate both cards before filling them: nowHero from the local hero, and
        // enemyHero from either a FightRandItem ranking entry or an AsyncSmash record.
        if (!nowHero.gameObject.activeSelf)
        {
            nowHero.gameObject.SetActive(true);
        }
        if (!enemyHero.gameObject.activeSelf)
        {
            enemyHero.gameObject.SetActive(true);
        }
        nowHero.ShowNowInfo();
        enemyHero.ShowEnemyInfo(temp);
    }

    public void ShowPKInfo(Hero.AsyncSmash temp)
    {
        if (!nowHero.gameObject.activeSelf)
        {
            nowHero.gameObject.SetActive(true);
        }
        if (!enemyHero.gameObject.activeSelf)
        {
            enemyHero.gameObject.SetActive(true);
        }
        nowHero.ShowNowInfo();
        enemyHero.ShowEnemyInfo(temp);
    }

    public void DontShowInfo()
    {
        // Counterpart to ShowPKInfo; it hides both cards without clearing their text.
        if (nowHero.gameObject.activeSelf)
        {
            nowHero.gameObject.SetActive(false);
        }
        if (enemyHero.gameObject.activeSelf)
        {
            enemyHero.gameObject.SetActive(false);
        }
    }

    protected override void OnClose()
    {
        Instance = null;
        // Cancelling ShowTime here stops the repeating call from reaching EnsureQuit after the
        // form has closed.
        CancelInvoke("ShowTime");
        base.OnClose();
        if (MineHeroObj != null)
        {
            DestroyImmediate(MineHeroObj);
            MineHeroObj = null;
        }
        if (EnemyHeroObj != null)
        {
            DestroyImmediate(EnemyHeroObj);
            EnemyHeroObj = null;
        }
    }

    private void OnClickFightArea()
    {
        FightAreaView fightAreaView = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FIGHT_AREA) as FightAreaView;
        fightAreaView.SetBtns(true);
    }

    private void OnClickQuit()
    {
        // With a contiwinnum above zero the player must confirm. The form is hidden during the
        // prompt; OK runs EnsureQuit and Cancel shows the form again.
        if (Hero.MyHero.m_Arena.contiwinnum > 0)
        {
            this.gameObject.SetActive(false);
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(510001473u), DataManager.GetCommandName(CommandName.eOK),
                EnsureQuit, DataManager.GetCommandName(CommandName.eCancel), (messagebox) =>
                {
                    this.gameObject.SetActive(true);
                });

        }
        else
        {
            EnsureQuit(null);
        }
    }

    void EnsureQuit(MessageBox messagebox)
    {
        // The timer is stopped first so ShowTime cannot call EnsureQuit again. A queue-leave
        // request is sent only for the PVP_RANDOM arena type, and on a DUNGEONS map the instance
        // is left after the forms are cleared.
        CancelInvoke("ShowTime");
        if (Hero.MyHero.m_Arena.arenaType == (uint)ArenadEnter.PVP_RANDOM)
        {
            Hero.MyHero.GameServerSession.m_ArenaHandler.SendQuitArenaQueue(Hero.MyHero.m_Arena.arenaType);
        }
        if (Hero.MyHero.mapInfo.maptype == (int)EMapType.DUNGEONS)
        {
            MainUILayer.Instance.ClearFormUntilMain();
            Hero.MyHero.GameServerSession.SendLeaveInstance();
        }
        else
        {
            MainUILayer.Instance.ClearFormUntilMain();
        }
    }

    void ShowMatchingTime()
    {
        if (lbl_MatchingTime != null)
        {
            // Shows the gap to m_MatchingTime; for example, 1000 at server time 975 gives 25.
            lbl_MatchingTime.text = string.Format(DataManager.GetStringLangById(98306008), m_MatchingTime - (int)Hero.MyHero.GameServerTime);
        }
    }
    protected override void Update()
    {
        base.Update();
        // The label is refreshed each frame only while the gap is zero or more, so it stops
        // changing once the time has passed.
        if (m_MatchingTime - (int)Hero.MyHero.GameServerTime >= 0)
        {
            ShowMatchingTime();
        }
    }
}
