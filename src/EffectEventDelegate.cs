/*
 * Turns animation event strings into game actions. ParseEvent registers the handler table on first
 * use, splits the text on '|', looks up the first field as a case-sensitive key and calls the
 * matching handler with the dispatcher and the whole array, so parameters start at index 1. Many
 * handlers act only when the dispatcher's cached LocatableController is Hero.MyHero's controller,
 * parse numbers with the invariant culture, and forward to camera, audio, effect, form, cinematic
 * or grass managers. Public static audio flags decide whether played sounds are tracked so
 * StopAllPlayerAudio can stop them.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class EffectEventDelegate
{
    public delegate void EventHandler(AnimEventDispatcher holder, string[] commands);

    /// <summary>
    /// Names recorded by CanPlayAudio; StopAllPlayerAudio stops each by name and then empties the
    /// list.
    /// </summary>
    private static List<string> m_PlayerAudioLists = new List<string>();
    public static bool IsSingleAudio = false;
    public static bool IsRecordAudio = false;
    /// <summary>
    /// Last sound name seen by ParseSound2D outside its hero-only branch, stored even before the
    /// play check.
    /// </summary>
    public static string m_lastAudioId;

    /// <summary>
    /// Keys added here elsewhere before the first ParseEvent must not match the names registered
    /// below, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public static Dictionary<string, EventHandler> EventHandlerMap = new Dictionary<string, EventHandler>();

    /// <summary>
    /// Always returns true; its effect is bookkeeping. In single mode every tracked sound is
    /// stopped first, so only the newest stays tracked; in record mode names pile up; with both
    /// flags off nothing is tracked. IsSingleAudio wins when both are set.
    /// </summary>
    private static bool CanPlayAudio(string playAudioStr)
    {
        if (IsSingleAudio)
        {
            StopAllPlayerAudio();
            m_PlayerAudioLists.Add(playAudioStr);
        }
        else if (IsRecordAudio)
        {
            m_PlayerAudioLists.Add(playAudioStr);
        }

        return true;
    }

    public static void StopAllPlayerAudio()
    {
        for (int i = 0; i < m_PlayerAudioLists.Count; i++)
        {
            AudioController.Stop(m_PlayerAudioLists[i]);
        }
        m_PlayerAudioLists.Clear();
    }

    static bool _initHandler = false;
    static void ProcessRegister()
    {
        // ParseEvent calls this on every event, so the flag makes registration happen only once.
        if (_initHandler)
            return;

        _initHandler = true;

        EventHandlerMap.Add("ParseAttackSoundSfx", ParseAttackSoundSfx);
        EventHandlerMap.Add("BossLogo", ParseBossLogo);
        EventHandlerMap.Add("RadialBlurEffect", ParseRadialBlurEffect);
        EventHandlerMap.Add("GlassesEffect", ParseGlassesEffect);
        EventHandlerMap.Add("GlassesEffect2", ParseGlassesEffect2);
        EventHandlerMap.Add("FireEffect", ParseFireEffect);
        EventHandlerMap.Add("SoundSfx", ParseSoundSfx);
        EventHandlerMap.Add("preventMove", ParsePreventMove);
        EventHandlerMap.Add("shakeScreen", ParseShake);
        EventHandlerMap.Add("shakeFightScreen", ParseFightShake);
        EventHandlerMap.Add("playsfx", PraseSfx);
        EventHandlerMap.Add("PlayerWaterSfx", PrasePlayerWaterSfx);
        EventHandlerMap.Add("WaitClickForm", ParseWaitClickForm);
        EventHandlerMap.Add("ShowPlayer", ParseShowPlayer);
        EventHandlerMap.Add("ShowCreature", ParseShowCreature);
        EventHandlerMap.Add("ShowDailog", ParseShowDailog);
        EventHandlerMap.Add("ShowFog", ParaseShowFog);
        EventHandlerMap.Add("CinematicScreenEnd", PraseCinematicScreenEnd);
        EventHandlerMap.Add("GrassForce", PraseGrassForce);
        EventHandlerMap.Add("StartAnimMotion", PraseStartAnimMotion);
        EventHandlerMap.Add("StopAnimMotion", PraseStopAnimMotion);
        EventHandlerMap.Add("ServerAnimMotion", PraseServerAnimMotion);
        EventHandlerMap.Add("Sound2D", ParseSound2D);
        EventHandlerMap.Add("SoundHero2D", ParseHeroSound2D);
        EventHandlerMap.Add("TeleportHero", TeleportHero);
        EventHandlerMap.Add("playsfx2", PraseSfx2);
    }

    public static void ParseAttackSoundSfx(AnimEventDispatcher holder, string[] commands)
    {
        // Format name|soundA|soundB: soundA plays when GetTargetNew returns 0, soundB otherwise.
        // Holders other than Hero.MyHero's player controller play nothing.
        if (commands.Length >= 3)
        {
            PlayerController pc = holder.loctableController as PlayerController;
            if (pc != null)
            {
                if (Hero.MyHero.Controller != pc)
                {
                    return;
                }

                if (pc.GetTargetNew() == 0)
                {
                    AudioController.Play(commands[1], holder.transform.position);
                }
                else
                {
                    AudioController.Play(commands[2], holder.transform.position);
                }
            }
        }
    }

    public static void ParseBossLogo(AnimEventDispatcher holder, string[] commands)
    {
        // The form goes on layer 1 and receives the full array, event name included at index 0.
        BossComeForm bosscomef = (BossComeForm)FormManager.Instance.GetLayer(1).PushForm("BossComeForm");
        bosscomef.ShowInfo(commands);
    }

    /// <summary>
    /// Format name|value|length|time. Malformed text throws out of ParseEvent.
    /// </summary>
    public static void ParseRadialBlurEffect(AnimEventDispatcher holder, string[] commands)
    {
        if (commands.Length >= 4)
        {
            // Camera.main is looked up on each event; a main camera without a CameraController
            // makes the event do nothing.
            CameraController camController = Camera.main.GetComponent<CameraController>();

            if (camController != null)
            {
                float value = float.Parse(commands[1], CultureInfo.InvariantCulture);
                float length = float.Parse(commands[2], CultureInfo.InvariantCulture);
                float time = float.Parse(commands[3], CultureInfo.InvariantCulture);
                camController.RadialBlurEffect(value, length, time);
            }
        }
    }

    public static void ParseFireEffect(AnimEventDispatcher holder, string[] commands)
    {
        // Format FireEffect|length, parsed with the invariant culture so '.' is the decimal
        // separator on any locale.
        if (commands.Length >= 2)
        {
            CameraController camController = Camera.main.GetComponent<CameraController>();

            if (camController != null)
            {
                float length = float.Parse(commands[1], CultureInfo.InvariantCulture);
                camController.FireEffect(length);
            }
        }
    }

    public static void ParseGlassesEffect2(AnimEventDispatcher holder, string[] commands)
    {
        // Format GlassesEffect2|text|value; field 1 is passed through as a string.
        if (commands.Length >= 3)
        {
            CameraController camController = Camera.main.GetComponent<CameraController>();

            if (camController != null)
            {
                float value = float.Parse(commands[2], CultureInfo.InvariantCulture);
                camController.Glasses2Effect(commands[1], value);
            }
        }
    }

    public static void ParseGlassesEffect(AnimEventDispatcher holder, string[] commands)
    {
        // Format GlassesEffect|text|value; field 1 is passed through as a string.
        if (commands.Length >= 3)
        {
            CameraController camController = Camera.main.GetComponent<CameraController>();

            if (camController != null)
            {
                float value = float.Parse(commands[2], CultureInfo.InvariantCulture);
                camController.GlassesEffect(commands[1], value);
            }
        }
    }

    public static void ParseSoundSfx(AnimEventDispatcher holder, string[] commands)
    {
        // Format SoundSfx|sound[|delayMs]. Example: SoundSfx|hit|250 records hit through
        // CanPlayAudio and plays it 0.25 s later at the holder's position taken now, not after the
        // wait; a delay of 0 or less, or none, plays at once.
        if (commands.Length >= 2)
        {
            if (CanPlayAudio(commands[1]))
            {
                int interval = 0;
                if (commands.Length >= 3)
                {
                    interval = int.Parse(commands[2]);
                }

                if (interval > 0)
                {
                    holder.StartParseSoundSfx((float)interval / 1000f, commands[1], holder.transform.position);
                }
                else
                {
                    AudioController.Play(commands[1], holder.transform.position);
                }
            }
        }
    }

    public static void ParseSound2D(AnimEventDispatcher holder, string[] commands)
    {
        if (commands.Length >= 2)
        {
            // Names containing juese_33 or zuoqi_ play only for Hero.MyHero's player controller
            // and bypass CanPlayAudio and m_lastAudioId; other names play for any holder.
            if (commands[1].Contains("juese_33") || commands[1].Contains("zuoqi_"))
            {
                PlayerController pc = holder.loctableController as PlayerController;
                if (pc != null && Hero.MyHero.Controller == pc)
                {
                    AudioController.Play(commands[1], 1f);
                }
            }
            else
            {
                m_lastAudioId = commands[1];
                if (CanPlayAudio(commands[1]))
                {
                    AudioController.Play(commands[1], 1f);
                }
            }
        }
    }

    public static void ParseHeroSound2D(AnimEventDispatcher holder, string[] commands)
    {
        // Plays field 1 as a 2D sound only when the holder is Hero.MyHero's controller, without
        // audio tracking.
        PlayerController pc = holder.loctableController as PlayerController;
        if (pc != null && Hero.MyHero.Controller == pc)
        {
            AudioController.Play(commands[1], 1f);
        }
    }

    public static void ParsePreventMove(AnimEventDispatcher holder, string[] commands)
    {
        PlayerController pc = holder.loctableController as PlayerController;
        if (pc != null)
        {
            if (Hero.MyHero.Controller != pc)
            {
                return;
            }

            // Format preventMove|value; a value of 0 is ignored and any other value, negative
            // included, goes to PreventMove.
            if (commands.Length >= 2)
            {
                float value = float.Parse(commands[1], CultureInfo.InvariantCulture);
                if (value != 0)
                {
                    pc.PreventMove(value);
                }
            }
        }
    }

    public static void ParseShake(AnimEventDispatcher holder, string[] commands)
    {
        // Hero.MyHero is checked first because the distance test and direction 3 below read its
        // transform.
        if (Hero.MyHero == null || Hero.MyHero.Controller == null)
        {
            return;
        }

        PlayerController pc = holder.loctableController as PlayerController;
        if (pc != null)
        {
            //玩家只播放自己的
            if (Hero.MyHero.Controller != pc)
            {
                return;
            }
        }
        else
        {
            //如果距离太远，就不播抖屏特效了
            if ((Hero.MyHero.Controller.transform.position - holder.transform.position).magnitude > 19.0f)
            {
                return;
            }

            CreatureController cc = holder.loctableController as CreatureController;
            if (cc != null)
            {
                if (cc.m_Creature != null)
                {
                    // Creatures whose proto sub type is 14 never shake the screen.
                    if (cc.m_Creature.m_CreatureProto.CreatureSubType == 14)
                    {
                        return;
                    }
                }
            }
        }

        // Format shakeScreen|swing|count|time|direction[|delayMs]; fields 1 to 4 must be present
        // and numeric or the parse throws out of ParseEvent.
        float swing = float.Parse(commands[1], CultureInfo.InvariantCulture);
        int count = int.Parse(commands[2]);
        float time = float.Parse(commands[3], CultureInfo.InvariantCulture);

        int direction = int.Parse(commands[4]);

        //延时参数
        int delay_time = 0;
        if (commands.Length >= 6)
        {
            delay_time = int.Parse(commands[5]);
        }

        SShakeScreen shakeScreen = new SShakeScreen();
        shakeScreen.curIndex = 0;
        shakeScreen.curTime = 0;
        shakeScreen.bOpened = true;

        shakeScreen.swing = swing;
        shakeScreen.count = count;
        shakeScreen.time = time;
        shakeScreen.shaketype = 0;

        // Direction 1 shakes straight down, 2 along the camera's right and 3 against the hero's
        // facing; 5 only switches shaketype to 1, and 5 or any other value leaves vecDirection as
        // SShakeScreen initialised it.
        if (direction == 1)
        {
            shakeScreen.vecDirection = new Vector3(0.0f, -1.0f, 0.0f);
        }
        else if (direction == 2) //2016/05/06 使用相机朝向的右方
        {
            shakeScreen.vecDirection = Camera.main.transform.right;
        }
        else if (direction == 3) //2016/05/17 使用玩家朝向的反方向
        {
            shakeScreen.vecDirection = -Hero.MyHero.Controller.transform.forward;
        }
        else if (direction == 5)
        {
            shakeScreen.shaketype = 1;
        }

        // Unity's Normalize sets a vector too small to normalise to zero, so a zero direction
        // stays zero.
        shakeScreen.vecDirection.Normalize();
        // Example: a delay of 300 opens the shake 0.3 s later through the holder's coroutine; 0 or
        // less opens it now.
        if (delay_time > 0)
        {
            holder.OpenSfxShakeScreen((float)delay_time / 1000f, shakeScreen);
        }
        else
        {
            EffectManager.Instance.OpenSfxShakeScreen(shakeScreen);
        }
    }

    public static void ParseFightShake(AnimEventDispatcher holder, string[] commands)
    {
        // Format shakeFightScreen|preFrame|preSwing|shakeSwing|preShakeTime|shakeTime; any shorter
        // string is ignored.
        if (commands.Length < 6)
        {
            return;
        }

        // Holders that are not player controllers always pass; only other players are filtered
        // out.
        PlayerController pc = holder.loctableController as PlayerController;
        if (pc != null)
        {
            //玩家只播放自己的
            if (Hero.MyHero.Controller != pc)
            {
                return;
            }
        }

        int preSwing = int.Parse(commands[2]);
        int shakeSwing = int.Parse(commands[3]);
        int preShakeTime = int.Parse(commands[4]) - 10;
        int shakeTime = int.Parse(commands[5]) - 10;

        SShakeFightScreen shakeFightScreen = new SShakeFightScreen();

        // The direction always comes from Hero.MyHero's facing, whatever object raised the event.
        shakeFightScreen.vecDirection = -Hero.MyHero.Controller.transform.forward;
        shakeFightScreen.vecDirection.Normalize();

        shakeFightScreen.nPreSwing = preSwing;
        shakeFightScreen.nShakeSwing = shakeSwing;

        shakeFightScreen.nPreFrame = int.Parse(commands[1]); //攻击开始到震动开始时间帧
        shakeFightScreen.nPreCurFrame = 0;

        // nPostTime is a fixed 100 and is not read from the event.
        shakeFightScreen.nPostTime = 100; //屏幕震动结束

        shakeFightScreen.bOpened = true;
        shakeFightScreen.nShakeState = 0;

        EffectManager.Instance.OpenSfxShakeFightScreen(shakeFightScreen);
    }

    public static void ParseShowPlayer(AnimEventDispatcher holder, string[] param)
    {
        // Only 1 and 0 are recognised; a missing field throws and any other text leaves visible
        // true. The same flag goes to all three ShowSelf arguments for every entry in
        // m_PlayersDir.
        string str_visiable = param[1];
        bool visiable = true;
        if (str_visiable == "1")
        {
            visiable = true;
        }
        else if (str_visiable == "0")
        {
            visiable = false;
        }
        foreach (var item in AppGame.Instance.m_PlayersDir)
        {
            LocatableController controller = item.Value;
            controller.ShowSelf(visiable, visiable, visiable);
        }
    }
    public static void ParaseShowFog(AnimEventDispatcher holder, string[] param)
    {
        // Same parsing as ParseShowPlayer, applied to the scene-wide RenderSettings.fog.
        string str_visiable = param[1];
        bool visiable = true;
        if(str_visiable == "1")
        {
            visiable = true;
        }else if(str_visiable == "0")
        {
            visiable = false;
        }
        RenderSettings.fog = visiable;
    }

    public static void ParseShowCreature(AnimEventDispatcher holder, string[] param)
    {
        // Same parsing as ParseShowPlayer; entries whose controller is null are skipped.
        string str_visiable = param[1];
        bool visiable = true;
        if (str_visiable == "1")
        {
            visiable = true;
        }
        else if (str_visiable == "0")
        {
            visiable = false;
        }
        foreach (var item in AppGame.Instance.m_CreatureDir)
        {
            LocatableController controller = item.Value;
            if (controller == null)
            {
                continue;
            }
            controller.ShowSelf(visiable, visiable, visiable);
        }

    }

    public static void ParseShowDailog(AnimEventDispatcher holder, string[] param)
    {
        // Format ShowDailog|actorID|a|b|c: the actor ID picks a name from the current cinematic
        // director, and fields 2 to 4 are passed as uint, int and int to CinematicActorDialog.
        uint actorID = uint.Parse(param[1]);
        CinematicActor actor = CinematicManager.Instance.director.GetActor(actorID);
        CinematicChatForm cinematicForm = FormManager.Instance.GetLayer(1).PushForm("CinematicChatForm") as CinematicChatForm;
        cinematicForm.CinematicActorDialog(actor.actorName, uint.Parse(param[2]), int.Parse(param[3]), int.Parse(param[4]));
    }

    public static void PraseCinematicScreenEnd(AnimEventDispatcher holder, string[] param)
    {
        // Any parameters are ignored.
        CinematicManager.Instance.EndCinematic();
    }

    public static void PraseServerAnimMotion(AnimEventDispatcher holder, string[] param)
    {
        // Format ServerAnimMotion|time|index; only Hero.MyHero's object reacts, and only while
        // CanAnimMotion allows it.
        if (Hero.MyHero.Controller != holder.loctableController)
        {
            return;
        }

        if (param.Length < 3)
        {
            return;
        }

        float motionTime = float.Parse(param[1], CultureInfo.InvariantCulture);
        uint index = uint.Parse(param[2]);

        PlayerController pc = holder.loctableController as PlayerController;
        if (pc != null && pc.CanAnimMotion())
        {
            pc.ServerAnimMotion(motionTime, index);
        }
    }

    public static void PraseStopAnimMotion(AnimEventDispatcher holder, string[] param)
    {
        PlayerController pc = holder.loctableController as PlayerController;
        if (pc != null && pc == Hero.MyHero.Controller)
        {
            pc.StopAnimMotion();
        }
    }

    public static void PraseStartAnimMotion(AnimEventDispatcher holder, string[] param)
    {
        if (param.Length < 2)
        {
            return;
        }
        // The time is parsed before the other checks, so malformed text throws even for holders
        // that would be ignored. Motion starts when CanAnimMotion or m_ManualSetComboDir is true
        // and the holder is Hero.MyHero's controller.
        float maxTime = float.Parse(param[1], CultureInfo.InvariantCulture);

        PlayerController pc = holder.loctableController as PlayerController;
        if (pc != null && (pc.CanAnimMotion() || pc.m_ManualSetComboDir))
        {
            if (pc == Hero.MyHero.Controller)
            {
                pc.StartAnimMotion(maxTime);
            }
        }
    }

    public static void PraseGrassForce(AnimEventDispatcher holder, string[] param)
    {
        if (Hero.MyHero.Controller != holder.loctableController)
        {
            return;
        }

        if (GrassManager.Instance == null)
        {
            return;
        }

        // Format GrassForce|type|dirType|degree|radius|strength; fewer than six fields do nothing.
        if (param.Length >= 6)
        {
            int type = int.Parse(param[1]);
            float dirType = float.Parse(param[2], CultureInfo.InvariantCulture);
            float degree = float.Parse(param[3], CultureInfo.InvariantCulture);
            float radius = float.Parse(param[4], CultureInfo.InvariantCulture);
            float strength = float.Parse(param[5], CultureInfo.InvariantCulture);

            ForceSource source = new ForceSource();
            source.rangeType = (RangeType)type;
            // Sector sources use degree as the angle, radius on all three axes and a centre at z
            // -1; dirType is cast through int, so 1.7 becomes 1.
            if (source.rangeType == RangeType.Sector)
            {
                source.DirType = (ForceDirType)(int)dirType;
                source.Degree = degree;
                source.Radius = new Vector3(radius, radius, radius);
                source.RelativeCenter = new Vector3(0f, 0f, -1f);
            }
            else
            {
                // Other range types reuse degree as the x size, fix y at 5 and set z to radius
                // with the centre at half of it: radius 4 gives Radius (degree, 5, 4) and centre
                // (0, 0, 2).
                source.DirType = ForceDirType.Left_Right;
                source.Degree = 0;
                source.Radius = new Vector3(degree, 5f, radius);
                source.RelativeCenter = new Vector3(0f, 0f, radius / 2);
            }
            source.Strength = strength;

            // The force is placed relative to the holder's transform.
            GrassManager.Instance.AddForceToGrass(source, holder.transform);
        }
    }

    public static void PrasePlayerWaterSfx(AnimEventDispatcher controller, string[] param)
    {

    }

    public static void TeleportHero(AnimEventDispatcher controller, string[] param)
    {
        // Format TeleportHero|helpPointID; an unknown ID or a missing hero does nothing.
        if (param.Length >= 2)
        {
            if (Hero.MyHero != null && Hero.MyHero.Controller != null)
            {
                uint guid = uint.Parse(param[1]);
                HelpPoint helpPoint = null;
                if (HelpPoint.mTemplateList.TryGetValue(guid, out helpPoint))
                {
                    Hero.MyHero.Controller.PositionReal = new Vector3(helpPoint.x, helpPoint.y, helpPoint.z);
                    // The point's o value is a yaw in degrees about the world up axis.
                    Quaternion qua = Quaternion.AngleAxis(helpPoint.o, Vector3.up);
                    Hero.MyHero.Controller.RotationReal = qua;
                    // The quest is read before StopFindWay and Clean run, and if one was set the
                    // hero heads again for its quester from the new position.
                    QuestPrototype questPrototype = Hero.MyHero.MyMoveToAction.questPrototype;
                    Hero.MyHero.Controller.m_MovementComponent.StopFindWay();
                    if (questPrototype != null)
                    {
                        Hero.MyHero.MyMoveToAction.Clean();
                        Hero.MyHero.GoToQuester(questPrototype.Id);
                    }
                }
            }
        }
    }

    public static void PraseSfx(AnimEventDispatcher controller, string[] param)
    {
        // Format playsfx|effect[|follow][|dummy]. follow is true only for the exact text true;
        // dummy self means the holder's own object, and any other text is searched for under it
        // with FindContain.
        if (param.Length >= 2)
        {
            string sfx = param[1];
            bool follow = false;
            if (param.Length >= 3)
            {
                follow = (param[2] == "true") ? true : false;
            }
            GameObject dummy = null;
            if (param.Length >= 4)
            {
                string strDummy = param[3];
                if (strDummy == "self")
                {
                    dummy = controller.gameObject;
                }
                else
                {
                    dummy = UnityHelper.FindContain(controller.gameObject, strDummy);
                }
            }

            // A missing or unmatched dummy falls back to the holder's object so the effect still
            // plays.
            if (dummy == null)
            {
                dummy = controller.gameObject;
                Debuger.Log("WARNING!!! dummy not found");
            }

            EffectManager.Instance.PlayEffect(controller, sfx, dummy, follow);
        }
    }

    public static void PraseSfx2(AnimEventDispatcher controller, string[] param)
    {
        // Parses exactly like PraseSfx but plays through PlayEffect2 with two extra fixed
        // arguments.
        if (param.Length >= 2)
        {
            string sfx = param[1];
            bool follow = false;
            if (param.Length >= 3)
            {
                follow = (param[2] == "true") ? true : false;
            }
            GameObject dummy = null;
            if (param.Length >= 4)
            {
                string strDummy = param[3];
                if (strDummy == "self")
                {
                    dummy = controller.gameObject;
                }
                else
                {
                    dummy = UnityHelper.FindContain(controller.gameObject, strDummy);
                }
            }

            if (dummy == null)
            {
                dummy = controller.gameObject;
                Debuger.Log("WARNING!!! dummy not found");
            }

            EffectManager.Instance.PlayEffect2(controller, sfx, dummy, follow, false, null);
        }
    }

    public static void ParseWaitClickForm(AnimEventDispatcher gameObject, string[] param)
    {
        // Parameters are ignored, and the CameraController singleton is used instead of
        // Camera.main.
        CameraController comp = CameraController.Instance;
        comp.WaitCheckClickForm();
    }

    public static void ParseEvent(AnimEventDispatcher gameObject, string eventName)
    {
        ProcessRegister();

        // Example: shakeScreen|0.2|3|0.5|1 splits into five fields with the key at index 0; empty
        // fields stay as empty strings.
        string[] commands = eventName.Split(new char[] { '|' });
        if (commands.Length <= 0)
        {
            return;
        }

        EventHandler handler = null;
        // Unknown keys are silently ignored; exceptions from a handler's parsing propagate to the
        // caller, the dispatcher's Event method.
        EventHandlerMap.TryGetValue(commands[0], out handler);
        if (handler != null)
        {
            handler(gameObject, commands);
        }
    }
}
