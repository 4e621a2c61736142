/*
 * Lets an automat script drive game actions by command name. The constructor fills handlerMap with
 * command names mapped to static handlers, and each handler reads its arguments as AutomatToken
 * values from the CallFunc, acts on the game, and returns true. Most commands come in pairs: one
 * starts an action (cinematic, dialog, timer, tutorial, help-point move, spell cell, chat scene),
 * and an Is... query pushes 1 or 0 onto the calling AutomatComponent so the script can poll for
 * completion. The timer deadline and the chat-scene flag are static, so every script and component
 * shares one copy of each.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;

public class AutomatManager
{
    //执行脚本函数
    //component 是本脚本处理器
    public delegate bool HandlerExeFunc(AutomatComponent component, CallFunc callFunc);
    /// <summary>
    /// Keyed by the exact command name a script uses. Lookups are case-sensitive because the
    /// default string comparer is used.
    /// </summary>
    public Dictionary<string, HandlerExeFunc> handlerMap = new Dictionary<string, HandlerExeFunc>();
    /// <summary>
    /// Created lazily on first access to Instance. The constructor is public, so a separate manager
    /// with its own handlerMap can also be built.
    /// </summary>
    private static AutomatManager mInstance;
    /// <summary>
    /// Set true by BeginChatScene2 and EndChatScene2. Script_IsEndChatScene reports a chat scene as
    /// running while it is true, and nothing in this class clears it.
    /// </summary>
    public static bool isPlayChatScene = false;
    public AutomatManager()
    {
        handlerMap["RunIdleScript"] = Script_RunIdleScript;
        handlerMap["Exit"] = Script_Exit;
        handlerMap["RunCinematic"] = Script_RunCinematic;
        handlerMap["IsEndCinematic"] = Script_IsEndCinematic;
        handlerMap["Dialog"] = Script_Dialog;
        handlerMap["IsEndDialog"] = Script_IsEndDialog;
        handlerMap["WaitForSeconds"] = Script_WaitForSeconds;
        handlerMap["IsTimeCountEnd"] = Script_IsTimeCountEnd;
        handlerMap["RunTutorial"] = Script_RunTutorial;
        handlerMap["IsEndTutorial"] = Script_IsEndTutorial;
        handlerMap["MoveToHelpPoint"] = Script_MoveToHelpPoint;
        handlerMap["IsArriveHelpPoint"] = Script_IsArriveHelpPoint;
        handlerMap["ShowSpellCell"] = Script_ShowSpellCell;
        handlerMap["IsShowSpellCellEnd"] = Script_IsShowSpellCellEnd;
        handlerMap["IsOpenSwitchEnemy"] = Script_IsOpenSwitchEnemy;
        handlerMap["CreatureScriptEnd"] = Script_CreatureScriptEnd;
        handlerMap["PlayBorn"] = Script_PlayBorn;
        handlerMap["PlayDie"] = Script_PlayDie;
        handlerMap["BeginChatScene"] = Script_BeginChatScene;
        handlerMap["EndChatScene"] = Script_EndChatScene;
        handlerMap["BeginChatScene2"] = Script_BeginChatScene2;
        handlerMap["EndChatScene2"] = Script_EndChatScene2;
        handlerMap["StartColorBack"] = Script_StartColorBack;
        handlerMap["IsEndChatScene"] = Script_IsEndChatScene;
        handlerMap["ActiveGameObject"] = Script_ActiveGameObject;
    }

    public static AutomatManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AutomatManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Does nothing, and the script continues.
    /// </summary>
    public static bool Script_RunIdleScript(AutomatComponent component, CallFunc funcParams)
    {
        return true;
    }

    public static bool Script_Exit(AutomatComponent component, CallFunc funcParams)
    {
        // Removes the AutomatComponent running this script; Unity destroys it at the end of the
        // current frame, not immediately.
        Object.Destroy(component);
        return true;
    }

    public static bool Script_RunCinematic(AutomatComponent component, CallFunc funcParams)
    {
        // The INVALID token is a placeholder that GetToken overwrites. If argument 0 is absent, no
        // cinematic starts.
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        //获取脚本参数
        if (funcParams.GetToken(0, ref arg1))
        {
            CinematicManager.Instance.PlayerCinematic((uint)arg1.number, false);
        }
        return true;
    }

    /// <summary>
    /// Deadline in Time.realtimeSinceStartup seconds, shared by all scripts. It starts at 0, so
    /// IsTimeCountEnd reports finished before any WaitForSeconds has run.
    /// </summary>
    private static float timerCount = 0;
    public static bool Script_IsEndCinematic(AutomatComponent component, CallFunc funcParams)
    {
        // Polled after RunCinematic: pushes 1 once CinematicManager reports the cinematic ended,
        // and 0 otherwise.
        component.PushNumber(CinematicManager.Instance.isEndCinematic ? 1 : 0);
        return true;
    }

    public static bool Script_StartColorBack(AutomatComponent component, CallFunc funcParams)
    {
        // Uses the camera tagged MainCamera. If it has no CameraController, the command is
        // skipped.
        CameraController curCC = Camera.main.GetComponent<CameraController>();
        if (curCC != null)
        {
            curCC.StartColorBack();
        }
        return true;
    }

    public static bool Script_PlayBorn(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        //获取脚本参数
        if (!funcParams.GetToken(0, ref arg1))
            return true;
        // Interrupts the running primary animation, then enters the dialog action state with the
        // string form of argument 0. Objects without an AnimationComponent are left alone.
        AnimationComponent animationComponent = component.gameObject.GetComponent<AnimationComponent>();
        if (animationComponent != null)
        {
            animationComponent.BreakPrimAnm();
            animationComponent.EnterState(STATE_ID.ACTION_STATE_DIALOG, arg1.str);
        }
        return true;
    }

    public static bool Script_PlayDie(AutomatComponent component, CallFunc funcParams)
    {
        AnimationComponent animationComponent = component.gameObject.GetComponent<AnimationComponent>();
        if (animationComponent != null)
        {
            // Takes no arguments and switches straight to the dying state after breaking the
            // current primary animation.
            animationComponent.BreakPrimAnm();
            animationComponent.EnterState(STATE_ID.ACTION_STATE_DYING);
        }
        return true;
    }

    public static bool Script_BeginChatScene2(AutomatComponent component, CallFunc funcParams)
    {
        CreatureController creatureController = component.gameObject.GetComponent<CreatureController>();
        if (creatureController != null)
        {
            // The flag is raised before the coroutine starts, so an IsEndChatScene poll in the
            // same frame already sees the scene as running.
            isPlayChatScene = true;
            // The coroutine runs on the creature's own controller, so Unity stops it if that
            // object is destroyed or deactivated.
            creatureController.StartCoroutine(creatureController.WaitBeginChatScene2(creatureController));
        }
        return true;
    }

    public static bool Script_BeginChatScene(AutomatComponent component, CallFunc funcParams)
    {
        CreatureController creatureController = component.gameObject.GetComponent<CreatureController>();
        if (creatureController != null)
        {
            // Unlike BeginChatScene2, this calls the controller directly and leaves
            // isPlayChatScene unchanged.
            creatureController.BeginChatScene();
        }
        return true;
    }

    public static bool Script_EndChatScene2(AutomatComponent component, CallFunc funcParams)
    {
        CreatureController creatureController = component.gameObject.GetComponent<CreatureController>();
        if (creatureController != null)
        {
            isPlayChatScene = true;
            creatureController.StartCoroutine(creatureController.WaitEndChatScene2(creatureController));
        }
        return true;
    }

    public static bool Script_EndChatScene(AutomatComponent component, CallFunc funcParams)
    {
        CreatureController creatureController = component.gameObject.GetComponent<CreatureController>();
        if (creatureController != null)
        {
            // Direct, non-coroutine counterpart of EndChatScene2, also leaving the flag unchanged.
            creatureController.EndChatScene();
        }
        return true;
    }

    public static bool Script_CreatureScriptEnd(AutomatComponent component, CallFunc funcParams)
    {
        CreatureController creatureController = component.gameObject.GetComponent<CreatureController>();
        if (creatureController != null)
        {
            // Tells the game server this creature's script has finished, identified by the low
            // part of its locatable GUID. Nothing is sent for objects without a
            // CreatureController.
            Hero.MyHero.GameServerSession.m_ItemHandler.SendCreatureScriptEnd(creatureController._locatable.GuidLow);
        }
        return true;
    }

    public static bool Script_Dialog(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        AutomatToken arg2 = new AutomatToken(AutomatToken.Token.INVALID);
        //获取脚本参数
        if (!funcParams.GetToken(0, ref arg1))
            return true;
        // Both arguments are required; if either is missing, no form opens.
        if (!funcParams.GetToken(1, ref arg2))
            return true;
        NpcChatForm npcChatForm = MainUILayer.Instance.PushForm("NpcChatForm") as NpcChatForm;
        // Argument 1's number is passed as the second SetData value. Argument 0's number is first
        // reduced by ObjectDef.GET_LOW_GUID.
        npcChatForm.SetData(NpcChatForm.NPC_CHAT_TYPE.NPC_CHAT_DAILOG, (uint)arg2.number, ObjectDef.GET_LOW_GUID((uint)arg1.number), 0, null, true);
        return true;
    }
    public static bool Script_IsEndDialog(AutomatComponent component, CallFunc funcParams)
    {
        // Inverted test: pushes 0 while an NPC chat form is the topmost shown form, and 1 once it
        // is gone.
        component.PushNumber(MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_NPCCHAT) ? 0 : 1);
        return true;
    }

    public static bool Script_IsEndChatScene(AutomatComponent component, CallFunc funcParams)
    {
        // Reads only the static flag, so it answers for a chat scene begun by any script, not just
        // this component's own.
        if (isPlayChatScene)
        {
            component.PushNumber(0);
        }
        else
        {
            component.PushNumber(1f);
        }
        return true;
    }


    public static bool Script_ActiveGameObject(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        AutomatToken arg2 = new AutomatToken(AutomatToken.Token.INVALID);
        //获取脚本参数
        if (!funcParams.GetToken(0, ref arg1))
            return true;
        if (!funcParams.GetToken(1, ref arg2))
            return true;
        string gameobjectName = arg1.str;
        // Any nonzero number activates the object and 0 deactivates it. GameObject.Find returns
        // only active objects, so an inactive one is looked up among all loaded objects.
        bool active = arg2.number == 0 ? false : true;
        // Resources.FindObjectsOfTypeAll also returns prefabs and other loaded assets. The
        // fallback therefore takes the first object with that name, which need not be in a scene.
        GameObject gameObject = GameObject.Find(gameobjectName) ?? System.Array.Find(Resources.FindObjectsOfTypeAll<GameObject>(), go => go.name == gameobjectName);
        if (gameObject != null)
        {
            gameObject.SetActive(active);
        }
        return true;
    }
    public static bool Script_WaitForSeconds(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        //获取脚本参数
        if (funcParams.GetToken(0, ref arg1))
        {
            // Example: called at real time 10.0 with 2.5, the deadline becomes 12.5. A later call
            // from any script replaces it, since there is one shared timer. Real time ignores
            // Time.timeScale.
            timerCount = Time.realtimeSinceStartup + arg1.number;
        }
        return true;
    }

    public static bool Script_IsTimeCountEnd(AutomatComponent component, CallFunc funcParams)
    {
        // Strict comparison: with a deadline of 12.5 it pushes 0 at exactly 12.5 and 1 afterwards.
        component.PushNumber(timerCount < Time.realtimeSinceStartup ? 1 : 0);
        return true;
    }

    public static bool Script_RunTutorial(AutomatComponent component, CallFunc funcParams)
    {
        // With no hero controller the command does nothing.
        if (Hero.MyHero.Controller == null)
            return true;
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        //获取脚本参数
        if (funcParams.GetToken(0, ref arg1))
        {
            if (Hero.MyHero.Controller != null)
            {
                TutorialPrototype p = null;
                // An unknown id leaves p null, and ActiveTutorial is still called with that null.
                TutorialPrototype.mTemplateList.TryGetValue((uint)arg1.number, out p);
                Hero.MyHero.Controller.m_TutorialComponent.ActiveTutorial(p);
            }
        }
        return true;
    }

    public static bool Script_IsEndTutorial(AutomatComponent component, CallFunc funcParams)
    {
        // Completion is read from the hero: a null m_tutorialPrototype means no tutorial is active
        // and pushes 1.
        component.PushNumber(Hero.MyHero.m_tutorialPrototype == null ? 1 : 0);
        return true;
    }

    public static bool Script_MoveToHelpPoint(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        //获取脚本参数
        if (funcParams.GetToken(0, ref arg1))
        {
            // Starts the hero moving; IsArriveHelpPoint then polls for arrival.
            Hero.MyHero.Controller.MoveToHelpPoint((uint)arg1.number);
        }
        return true;
    }

    public static bool Script_IsArriveHelpPoint(AutomatComponent component, CallFunc funcParams)
    {
        // A HelpPointId of 0 counts as arrived and pushes 1; any other id pushes 0.
        component.PushNumber(Hero.MyHero.Controller.HelpPointId == 0 ? 1 : 0);
        return true;
    }

    public static bool Script_ShowSpellCell(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        if (funcParams.GetToken(0, ref arg1))
        {
            // Acts only when the topmost form is a NewPlayerForm, using the argument as a spell
            // cell index; otherwise the command does nothing.
            NewPlayerForm newPlayer = MainUILayer.Instance.TopForm() as NewPlayerForm;
            if (newPlayer != null)
            {
                newPlayer.ShowSpellCell((int)arg1.number);
            }
        }
        return true;
    }

    public static bool Script_IsOpenSwitchEnemy(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        if (funcParams.GetToken(0, ref arg1))
        {
            // Pushes 1 when the id is in the hero controller's openSwitch collection; with no
            // argument it pushes 0.
            component.PushNumber(Hero.MyHero.Controller.openSwitch.Contains((uint)arg1.number) ? 1 : 0);
        }
        else
        {
            component.PushNumber(0);
        }
        return true;
    }

    public static bool Script_IsShowSpellCellEnd(AutomatComponent component, CallFunc funcParams)
    {
        AutomatToken arg1 = new AutomatToken(AutomatToken.Token.INVALID);
        if (funcParams.GetToken(0, ref arg1))
        {
            NewPlayerForm newPlayer = MainUILayer.Instance.TopForm() as NewPlayerForm;
            // The argument is an index into the top NewPlayerForm's spellCells. The handler pushes
            // 1 once that cell's m_isFly is false and 0 while it is true; a missing argument
            // pushes 0.
            SpellCell sc = newPlayer.spellCells[(int)arg1.number];
            if (sc != null)
                component.PushNumber(sc.m_isFly == false ? 1 : 0);
        }
        else
        {
            component.PushNumber(0);
        }
        return true;
    }
}
