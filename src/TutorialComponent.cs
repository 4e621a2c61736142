/*
 * Runs a step-by-step tutorial by finding a UI target for each TutorialPrototype and covering it
 * with a guider hint. Each prototype's command string is parsed once into a verb, a dash-separated
 * path and a target form type. CheckForm and UpdateTutorial then find the target object and attach
 * a guider prefab that outlines it. While a hint exists, IsInTutorial locks the main UI buttons
 * and stops the hero. A click on the target, a joystick touch or a timeout calls onTutorialClick,
 * which removes the hint and moves Hero.MyHero.m_tutorialPrototype to nextId: NextTutorial is
 * scheduled after that step's delay, or everything is reported complete when no next step exists.
 * The hint, target and form objects, the form-lock flag and the current tutorial id are shared
 * between calls; the id keeps a step that is already shown from being processed again.
 */
using System;
using System.Collections;
using ZalleVik;
using UnityEngine;

public class TutorialComponent: MonoBehaviour
{
    /// <summary>
    /// Records which kind of hint is active, so EndHint knows whether to re-enable the touch
    /// controller or to unregister the joystick mouse handler.
    /// </summary>
    enum TutorialMode
    {
        Tutorial_None = 0,
        Tutorial_ClickButton = 1,
        Tutorial_JoyStrick = 2,
        Tutorial_ClickGridItem = 3,
    }

    /// <summary>
    /// Object that currently carries the hint; EndHint strips the onTutorialClick messages from it,
    /// and MouseDown checks it for a Joystick.
    /// </summary>
    private GameObject m_TutorialObject = null;
    /// <summary>
    /// Instantiated guider; IsInTutorial reports whether it exists, and PraseCommand refuses to
    /// start a new step while it does.
    /// </summary>
    private GameObject m_TutorialHintObject = null;
    /// <summary>
    /// Target found by GetHintGO, kept across repeated CheckForm calls until EndHint or
    /// ActiveTutorial clears it, so a step waiting on an animation or form keeps the same object.
    /// </summary>
    private GameObject m_TutorialTargetObject = null;

    /// <summary>
    /// True while MainUILayer button messages are locked; CheckForm runs UpdateTutorial only when
    /// this is set or the step needs no lock.
    /// </summary>
    bool m_isLockForm = false;
    /// <summary>
    /// Form on the object named by the second path element; HandleClickButton waits while it is not
    /// the top form.
    /// </summary>
    Form m_TutorialForm = null;

    /// <summary>
    /// Set when GetHintGO swaps in a prerequisite tutorial, telling HandleClickButton to process
    /// that swapped prototype instead.
    /// </summary>
    bool m_isInSwitchBtn = false;
    TutorialMode _tutorialMode = TutorialMode.Tutorial_None;
    void OnDestory()
    {
        EndHint();
    }

    /// <summary>
    /// Reading only checks for a hint object; writing does not create or destroy one but switches
    /// hero and button input.
    /// </summary>
    public bool IsInTutorial
    {
        get
        {
            return m_TutorialHintObject != null;
        }
        set
        {
            // Entering stops the hero outright (no click action, zero movement, idle state, path
            // movement suspended) and cancels any pending resume check; buttons are locked only if
            // not already locked.
            if (value)
            {
                Hero.MyHero.Controller.SetClickAction(PlayerController.Click_Action.C_None);
                Hero.MyHero.Controller.m_MovementComponent.SetMoveDis(Vector3.zero, true);
                Hero.MyHero.Controller.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
                Hero.MyHero.Controller.m_PathMoveComponent.Suspend = value;
                CancelInvoke("RepeatCheckPathMove");
                if (!m_isLockForm)
                {

                    MainUILayer.Instance.LockButtonMessage(value);
                    m_isLockForm = true;
                }
            }
            else
            {
                // Leaving unlocks buttons and polls RepeatCheckPathMove every second, starting
                // now, to resume path movement later.
                InvokeRepeating("RepeatCheckPathMove", 0f, 1f);
                MainUILayer.Instance.LockButtonMessage(value);
                m_isLockForm = false;
            }
        }

    }
    /// <summary>
    /// Resumes suspended path movement only once either main view type is the topmost form, then
    /// cancels its own polling; while any other form is on top the path stays paused.
    /// </summary>
    public void RepeatCheckPathMove()
    {

        if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_MAINVIEW)
            || MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_NEWMAINVIEW)
            )
        {
            Hero.MyHero.Controller.m_PathMoveComponent.Suspend = false;
            CancelInvoke("RepeatCheckPathMove");
            
        }
    }

    /// <summary>
    /// Timer target that BeginHint schedules when a prototype has a positive free value, completing
    /// the step as if clicked.
    /// </summary>
    void WaitRemoveFreeHint()
    {
        onTutorialClick();
    }

    /// <summary>
    /// Registered on touch input only for joystick hints; any mouse-down completes the step, as
    /// long as the hinted object still carries a Joystick.
    /// </summary>
    void MouseDown(TouchInput.MouseEventArg e)
    {
        if (m_TutorialObject != null && m_TutorialObject.GetComponent<Joystick>() != null)
        {
            onTutorialClick();

            return;
        }
    }

    protected void OnMouseHandler(TouchInput.MouseEventArg e)
    {
        switch (e.e)
        {
            case TouchInput.MouseEvent.M_DOWN:
                MouseDown(e);
                break;
        }
    }

    /// <summary>
    /// Runs at the end of the frame in which BeginHint ran, moves the hint under the MainUILayer
    /// object, then enables effects and the guider; if EndHint cleared the hint in that frame,
    /// nothing happens.
    /// </summary>
    IEnumerator WaitForSetParent(bool showsfx)
    {
        yield return new WaitForEndOfFrame();

        if (m_TutorialHintObject != null)
        {
            m_TutorialHintObject.transform.parent = MainUILayer.Instance.gameObject.transform;

            Guider guider = m_TutorialHintObject.GetComponent(typeof(Guider)) as Guider;

            guider.ShowSfx(showsfx);

            guider.EnableGuider(true);
        }        
    }

    /// <summary>
    /// Creates the guider as a child of go, sizes its click area to go, hooks an onTutorialClick
    /// message onto go and records go as the hinted object. Returns false, with no state changed,
    /// when go is null or the prefab cannot be loaded.
    /// </summary>
    bool BeginHint(GameObject go, TutorialPrototype tutorialProto)
    {
        if (go == null)
        {
            return false;
        }

        string prefabName;
        // Targeted hints load a directional prefab, e.g. hintDir 2 gives "Guider2"; full-area
        // hints use the plain "Guider". Both play the current prototype's sound.
        if (tutorialProto.isClickAllArea == 0)
        {
            prefabName = "Guider" + tutorialProto.hintDir;
            if (Hero.MyHero.m_tutorialPrototype!=null)
            {
                AudioController.Play(Hero.MyHero.m_tutorialPrototype.sound);
            }         
        }
        else
        {
            prefabName = "Guider";
            if (Hero.MyHero.m_tutorialPrototype != null)
            {
                AudioController.Play(Hero.MyHero.m_tutorialPrototype.sound);
            }
        }

        GameObject guildPrefab = ResourceManager.Instance.GetGui(prefabName) as GameObject;
       
        if (guildPrefab == null)
        {
            Debuger.Log("GuildPrefab null");
            return false;
        }           

        m_TutorialHintObject = NGUITools.AddChild(go,guildPrefab);

        if (m_TutorialHintObject == null)
        {
            Debuger.Log("m_TutorialHintObject null");
        }

        // Stops the hero and locks buttons before the hint is shown.
        IsInTutorial = true;

        // Kept hidden until WaitForSetParent has moved it.
        m_TutorialHintObject.SetActive(false);

        Guider guider = m_TutorialHintObject.GetComponent(typeof(Guider)) as Guider;

        BoxCollider go_collider = go.GetComponent(typeof(BoxCollider)) as BoxCollider;

        if (guider.cameraZoomSfx != null)
        {
            // The zoom effect is shown for one specific prototype id and hidden for every other
            // one.
            guider.cameraZoomSfx.SetActive(tutorialProto.id==264);
        }

        // Full-area hints turn on the guider's own click and skip all sizing.
        if (tutorialProto.isClickAllArea==1)
        {
            if (!guider.EnableClick)
            {
                guider.EnableClick = true;
            }
        }
        else
        {
            // With an enabled BoxCollider, each side is truncated to int and padded by 6, e.g. a
            // 100.7 x 40.2 collider gives 106 x 46, centred on the collider; the guider's own
            // click is turned off here.
            if ( go_collider  != null &&  go_collider.enabled == true)
            {          
                   
                    guider.m_ClickArea.SetDimensions((int)go_collider.size.x+6, (int)go_collider.size.y+6);
                    guider.m_ClickArea1.SetDimensions((int)go_collider.size.x + 6, (int)go_collider.size.y + 6);

                    m_TutorialHintObject.transform.localPosition = go_collider.center;

                guider.EnableClick = false;          
            }
            else
            {
                // Without an enabled collider, the widget bounds under go are padded and then
                // rounded up, e.g. a width of 100.2 gives CeilToInt(106.2) = 107; the guider's own
                // click stays on.
                var bounds = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
               
                guider.m_ClickArea.SetDimensions(Mathf.CeilToInt(bounds.size.x+6), Mathf.CeilToInt(bounds.size.y+6));
                guider.m_ClickArea1.SetDimensions(Mathf.CeilToInt(bounds.size.x + 6), Mathf.CeilToInt(bounds.size.y + 6));
                m_TutorialHintObject.transform.localPosition = bounds.center;
                
                guider.EnableClick = true;
            }

            // The background panel's clip region takes the click area's size, placed at the
            // origin.
            guider.bgPanel.baseClipRegion = new Vector4(0,0,guider.m_ClickArea.width,guider.m_ClickArea.height);
        }

        guider.m_GuildText.text = tutorialProto.des;

        // Joystick targets never use the guider's click; MouseDown completes them instead.
        if (go.GetComponent(typeof(Joystick)) != null)
        {
            guider.EnableClick = false;
        }

        StartCoroutine(WaitForSetParent(tutorialProto.showSfx == 1));

        // Enables every UIButtonMessage under go, inactive children included, so the target reacts
        // while the hint is up.
        UIButtonMessage[] messageArrary = go.GetComponentsInChildren<UIButtonMessage>(true);
        for (int i = 0; i < messageArrary.Length; i++)
        {
            messageArrary[i].enabled = true;
        }

        bool exitfunc = false;
        bool exitpress = false;
        // An existing onTutorialClick message means none is added; a message calling OnRelease
        // makes the added one fire on press instead of on click.
        UIButtonMessage[] origMessageArray = go.GetComponentsInChildren<UIButtonMessage>(true);
        for (int i = 0; i < origMessageArray.Length; i++)
        {

            if (origMessageArray[i].functionName == "onTutorialClick")
            {
                exitfunc = true;
            }

            if (origMessageArray[i].functionName == "OnRelease")
            {
                exitpress = true;
            }
        }

        if (!exitfunc)
        {
            // The added message calls onTutorialClick on this component's object; EndHint destroys
            // it again.
            UIButtonMessage message = go.AddComponent(typeof(UIButtonMessage)) as UIButtonMessage;
            message.target = gameObject;
            message.trigger = UIButtonMessage.Trigger.OnClick;

            if (exitpress)
            {
                message.trigger = UIButtonMessage.Trigger.OnPress;
            }

            message.functionName = "onTutorialClick";
        }

        m_TutorialObject = go;

       
        // free is a number of seconds after which the hint completes by itself.
        if (tutorialProto.free > 0)
        {
            Invoke("WaitRemoveFreeHint", tutorialProto.free * 1f);
        }

        m_TutorialHintObject.transform.localScale = Vector3.one;

        return true;
    }

    /// <summary>
    /// Only destroys the hint object; the field, flags and button lock are left for EndHint to
    /// reset.
    /// </summary>
    void OnDisable()
    {
        if (m_TutorialHintObject != null)
        {
            Destroy(m_TutorialHintObject);
        }
    }

    /// <summary>
    /// Objects without a Form always count as on top; a Form counts if it is the active table of
    /// the top TableForm or its type is topmost in the main or hint layer.
    /// </summary>
    bool IsInTopForm(GameObject go)
    {
        Form form = go.GetComponent<Form>();
        if (form != null)
        {
            TableForm tableform = MainUILayer.Instance.TopForm() as TableForm;

            if (tableform == null || !tableform.IsActiveTable(form as TableForm))
            {
                if (!MainUILayer.Instance.IsTopmostFormInShowByType(form.GetFormType()))
                {
                    if (!HintUILayer.Instance.IsTopmostFormInShowByType(form.GetFormType()))
                    {
                        return false;
                    }
                }     
            }

           
        }

        return true;
    }
    /// <summary>
    /// True while the main layer's top form is an AnimationForm still animating; click steps wait
    /// and retry on a later call.
    /// </summary>
    bool IsPlayFormAnim()
    {
        // Wait for form anim end
        AnimationForm tableform = MainUILayer.Instance.TopForm() as AnimationForm;
        if (tableform == null)
        {
            return false;
        }
        return tableform.IsRunAnim();
    }

    /// <summary>
    /// Finds the hint target from m_paras: element 0 names the form to check and element 1 names
    /// the object whose Form is kept; the last lookup passes the whole path with start index 1
    /// under the form. Returns null with fewer than two parts, when the form is covered, or after
    /// switching to a prerequisite.
    /// </summary>
    GameObject GetHintGO(TutorialPrototype tutorialPrototype, GameObject root)
    {
        if (null == tutorialPrototype.m_paras || tutorialPrototype.m_paras.Length < 2)
        {
            return null;
        }

        // May open the quest panel first, so that the named object exists to be found.
        AutoOpenTableForm(tutorialPrototype.m_paras[0]);

        GameObject goForm = UnityHelper.Find(root, tutorialPrototype.m_paras[0], true);


        if (goForm != null)
        {
            if (!IsInTopForm(goForm))
            {
                return null;
            }

            GameObject goParent = UnityHelper.Find(root,tutorialPrototype.m_paras[1], true);
            if (goParent != null)
            {
                m_TutorialForm = goParent.GetComponent(typeof(Form)) as Form;
                // If the named check button is not in the required state and the current step is
                // not that prerequisite, the prerequisite becomes current with its nextId pointing
                // back here, so this step follows it; null plus m_isInSwitchBtn tells the caller.
                if (null != tutorialPrototype.m_checkBtnName 
                    && Hero.MyHero.m_tutorialPrototype.id != tutorialPrototype.m_checkTutorailId
                    && !m_TutorialForm.CheckBtnState(tutorialPrototype.m_checkBtnName, tutorialPrototype.m_checkBtnState))
                {
                    m_isInSwitchBtn = true;
                    TutorialPrototype tempProto = null;
                    TutorialPrototype.mTemplateList.TryGetValue((uint)tutorialPrototype.m_checkTutorailId, out tempProto);
                    tempProto.nextId = Hero.MyHero.m_tutorialPrototype.id;
                    Hero.MyHero.m_tutorialPrototype = tempProto;
                    ProcessTutorialProto(Hero.MyHero.m_tutorialPrototype);
                    return null;
                }
            }
        }

        return UnityHelper.Find(goForm,tutorialPrototype.m_paras,1,true);
    }

    /// <summary>
    /// Only the two quest-log names and QuestTable do anything: the first two show the tip table if
    /// hidden and switch it to the mission tab; QuestTable shows quest tracking.
    /// </summary>
    void AutoOpenTableForm(string str)
    {
        if (str == "MainView-btn_QuestLog" || str == "MainView-1000")
        {
            if (false == GameTipTable.Instance.IsShowed)
            {
                GameTipTable.Instance.OnClickLeftOrRight();
            }

            if (GameTipTable.Instance.CurrentTable != "QuestTable")
            {
                GameTipTable.Instance.OnClickMission();
            }
        }
        else if (str == "QuestTable")
        {
            MainView.Instance.ShowQuestTrack();           
        }
    }

    /// <summary>
    /// Marks the current prototype as shown, so UpdateTutorial will not process it again.
    /// </summary>
    private void SetCurTutoId()
    {
        CurInTutorial = Hero.MyHero.m_tutorialPrototype.id;
    }
    public uint CurInTutorial
    {
        set
        {
            m_curTutorialId = value;
        }

        get
        {
            return m_curTutorialId;
        }
    }

    /// <summary>
    /// Zero means no step is shown; EndHint resets it to zero.
    /// </summary>
    uint m_curTutorialId = 0;   


    ////////////////////////////
    /// USER RESPONSE
    ////////////////////////////
    public void onTutorialClick()
    {
        // Cancelling the timeout first keeps a later timer from completing the following step too.
        CancelInvoke("WaitRemoveFreeHint");
        // Remove hint immediately
        EndHint();
        // Then send complete message
        SendCurTutorialComplete();
    }

    /// <summary>
    /// Skipping ends the hint and reports every tutorial done instead of moving to the next step.
    /// </summary>
    public void OnClicktutorialSkip()
    {
         CancelInvoke("WaitRemoveFreeHint");
        // Remove hint immediately
        EndHint();
        // Then send complete message
        SendCurTutorialAllComplete();
    }

    public void SendCurTutorialAllComplete()
    {
        Hero.MyHero.GameServerSession.m_SpellHandler.SendTutorialCompleteAll();

    }

    /// <summary>
    /// Moves to nextId; if nothing is current, or nextId is not in the table, everything is
    /// reported complete.
    /// </summary>
    private void SendCurTutorialComplete()
    {
        if (Hero.MyHero.m_tutorialPrototype != null)
        {
            AudioController.Stop(Hero.MyHero.m_tutorialPrototype.sound);

            // The out argument overwrites the hero's current prototype directly, with null when
            // nextId is not found.
            TutorialPrototype.mTemplateList.TryGetValue(Hero.MyHero.m_tutorialPrototype.nextId, out Hero.MyHero.m_tutorialPrototype);

            if (Hero.MyHero.m_tutorialPrototype == null)
            {
                SendCurTutorialAllComplete();
            }
            else
            {
                // delay is in milliseconds, e.g. 1500 waits 1.5 seconds before NextTutorial runs.
                Invoke("NextTutorial", (Hero.MyHero.m_tutorialPrototype.delay / 1000f));
            }
        }
        else
        {
            SendCurTutorialAllComplete();
        }
    }

    /// <summary>
    /// Parses the new step, ends a teleport cast bar if one is showing, then lets CheckForm show
    /// the step if its form is already up.
    /// </summary>
    private void NextTutorial()
    {
        ProcessTutorialProto(Hero.MyHero.m_tutorialPrototype);

        CastbarForm form = HintUILayer.Instance.GetCastbarForm();
        if (form.TargetOpenType == CastbarForm.OpenType.Teleport_Hint_Type)
        {
            form.EndShowProgreesBar(false);
        }

        CheckForm();
    }

    /// <summary>
    /// Removes the current hint and unhooks its input; with no hint object it returns at once, so a
    /// second call does nothing.
    /// </summary>
    public void EndHint()
    {
        if (!IsInTutorial)
        {
            return;
        }

        // Clearing IsInTutorial unlocks buttons and starts the path-move check before the objects
        // are removed.
        IsInTutorial = false;

        if (m_TutorialObject != null)
        {
            if (m_TutorialHintObject != null)
            {
                NGUITools.SetActive(m_TutorialHintObject, false);
                Destroy(m_TutorialHintObject);
            }

            {
                // Only messages calling onTutorialClick on active children are removed, and
                // DestroyImmediate drops them now instead of at the end of the frame.
                UIButtonMessage[] messageArrary = m_TutorialObject.GetComponentsInChildren<UIButtonMessage>();
                for (int i = 0; i < messageArrary.Length; i++)
                {
                    if (messageArrary[i].functionName == "onTutorialClick")
                    {
                        DestroyImmediate(messageArrary[i]);
                    }
                }
            }
        }

        if (m_TutorialHintObject != null)
        {
            NGUITools.SetActive(m_TutorialHintObject, false);
            Destroy(m_TutorialHintObject);
        }

        // Cleared so that the next step looks up its own target.
        m_TutorialTargetObject = null; 
        m_TutorialHintObject = null;
        m_TutorialObject = null;
        CurInTutorial = 0;

        // Joystick hints left the touch controller on and only added a mouse handler, which is
        // removed here; every other mode turns the controller back on.
        if (_tutorialMode != TutorialMode.Tutorial_JoyStrick)
        {
            Hero.MyHero.Controller.EnableTouchInputController(true);
        }
        else
        {
            Hero.MyHero.Controller.m_TouchInput.UnRegisterDelegate(OnMouseHandler);
        }        
        _tutorialMode = TutorialMode.Tutorial_None;
       
    }

    /// <summary>
    /// Hides the spell range effect, then passes the command to PraseCommand. With fewer than three
    /// '&amp;' parts the whole command is used; otherwise the player's class picks one part.
    /// </summary>
    private bool ParseTutoCommands( TutorialPrototype tutorialPrototyp)
    {
        //do some forced action
        // 1 hide the spell effect
        Hero.MyHero.Controller.HideSpellRangeEffect();


        GameObject goRoot = FormManager.Instance.QueryRoot();

        // Commands split by '&' hold one entry per class in the order shown; index 3 is read
        // only when four or more parts exist.
        string [] commands = tutorialPrototyp.command.Split('&');

        // A class matching no part, or the fourth class when only three parts exist, ends in false
        // with nothing shown.
        if (commands.Length >= 3)
        {
          PlayerClass cls =   Hero.MyHero.Controller.GetLocatable<Player>().Class;

          if(cls == PlayerClass.CLASS_LIEREN)
          {
              return PraseCommand(tutorialPrototyp,commands[0], goRoot);
          }
          else if (cls == PlayerClass.CLASS_CIKE)
          {
              return PraseCommand(tutorialPrototyp, commands[1], goRoot);
          }
          else if (cls == PlayerClass.CLASS_ZHANSHI)
          {
              return PraseCommand(tutorialPrototyp, commands[2], goRoot);
          }
          else if(cls == PlayerClass.CLASS_FASHI && commands.Length > 3)
          {
              return PraseCommand(tutorialPrototyp, commands[3], goRoot);
          }
        }
        else
        {
            return PraseCommand(tutorialPrototyp, tutorialPrototyp.command, goRoot);
        }
        return false;

    }

    /// <summary>
    /// Returns true only when a handler asks for another pass, which only HandleClickButton does
    /// after a prerequisite switch; CheckForm loops while this is true.
    /// </summary>
    public bool UpdateTutorial()
    {


        if (Hero.MyHero.m_tutorialPrototype == null)
        {
            return false;
        }

       

        // Only a step not yet marked by SetCurTutoId is processed; after that, calls return false.
        if (Hero.MyHero.m_tutorialPrototype.id != CurInTutorial)
        {


            return ParseTutoCommands(Hero.MyHero.m_tutorialPrototype); 
        }

        return false;
    }



    /// <summary>
    /// NpcChatForm calls this when the dialog ends; its arguments are unused, and it unlocks input
    /// and moves to the next step.
    /// </summary>
    void TutorialDialogEnd(ulong npcGuid,uint questId,uint chatMenuId)
    {
        IsInTutorial = false;

        SendCurTutorialComplete();
    }

    /// <summary>
    /// Walks the path from its last element back and returns the type of the first element
    /// registered in FormRegister, e.g. for A-B with only A registered, B is skipped and A's type
    /// is returned; a null or empty path gives FORM_TYPE_NONE.
    /// </summary>
    private FormType GetTargetFormType(string[] path)
    {
        FormType formType = FormType.FORM_TYPE_NONE;
        
        if (path == null || path.Length <= 0)
        {
            return formType;
        }

       for(int i = path.Length-1; i >= 0; --i)
       {
            
            if (string.IsNullOrEmpty(path[i]))
            {
                continue;
            }

            if (FormRegister.mapFormNameStr.TryGetValue(path[i], out formType))
            {
                return formType;
            } 
       }

       return formType;   
    }

    // condition in wait next and be waited
    public void CheckTriggerCondition(int condition)
    {
        if (!(null != Hero.MyHero.m_tutorialPrototype &&
           FormType.FORM_TYPE_NONE != Hero.MyHero.m_tutorialPrototype.m_targetFormType &&
            0 != Hero.MyHero.m_tutorialPrototype.triggertype))
        {
            return;
        }

        if (Hero.MyHero.m_tutorialPrototype.triggertype == condition)
        {
            CheckForm(true);
        }
        else if (Hero.MyHero.m_tutorialPrototype.triggertype + 1 == condition)
        {
            IsInTutorial = false;
            Hero.MyHero.m_tutorialPrototype = null;
        }
    }

    /// <summary>
    /// Steps with a nonzero triggertype run only when isCondition is passed. Buttons are locked
    /// once the target form type is topmost in the main layer, is the active table of the top
    /// TableForm, or is topmost in the hint layer.
    /// </summary>
    public void CheckForm( bool isCondition = false, bool needLock = true)
    {
        if (null != Hero.MyHero.m_tutorialPrototype &&
            (FormType.FORM_TYPE_NONE != Hero.MyHero.m_tutorialPrototype.m_targetFormType) &&
            (0 == Hero.MyHero.m_tutorialPrototype.triggertype || isCondition))
        {
            if (!m_isLockForm)
            {
                // check main MyTopForm
                bool isMainMyTopFormActive = false;
                isMainMyTopFormActive = MainUILayer.Instance.IsTopmostFormInShowByType(Hero.MyHero.m_tutorialPrototype.m_targetFormType);
                if (!isMainMyTopFormActive)
                {
                    // check form in tableform
                    TableForm tableForm = MainUILayer.Instance.TopForm() as TableForm;
                    if (null != tableForm && tableForm.IsActiveTableForm(Hero.MyHero.m_tutorialPrototype.m_targetFormType))
                    {
                        isMainMyTopFormActive = true;
                    }
                }

                // check hint layer
                if (!isMainMyTopFormActive)
                {
                    isMainMyTopFormActive = HintUILayer.Instance.IsTopmostFormInShowByType(Hero.MyHero.m_tutorialPrototype.m_targetFormType);
                }

                if (isMainMyTopFormActive)
                {
                    m_isLockForm = true;
                    MainUILayer.Instance.LockButtonMessage(true);
                }
            }

            // Steps that need no lock run even when their form is not on top; the loop lets a
            // prerequisite swapped in by GetHintGO be tried in the same call.
            if (m_isLockForm || !needLock)
            {
                while (UpdateTutorial()) ;
            }
        }
    }

    /// <summary>
    /// Dispatches on the verb that ProcessTutorialProto parsed; returns false while a hint exists,
    /// when no verb was parsed, or for any verb other than these five.
    /// </summary>
    private bool PraseCommand(TutorialPrototype tutorialPrototype, string command, GameObject root)
    {
        if (null != m_TutorialHintObject)
        {
            return false;
        }

        if (null == tutorialPrototype.m_command)
        {
            return false;
        }

        if (tutorialPrototype.m_command == "click")
        {
            return HandleClickButton(tutorialPrototype,root);
        }
        else if (tutorialPrototype.m_command == "clickitem")
        {
            return HandleClickItemButton(tutorialPrototype,root);
        }
        else if (tutorialPrototype.m_command == "joystick") 
        {
            return HandleJoyStickMove(tutorialPrototype);
        }
        else if (tutorialPrototype.m_command == "dialog")
        {
            return HandleTutoDialog(tutorialPrototype);
        }
        else if (tutorialPrototype.m_command == "pushform")
        {
            return HandlePushForm(tutorialPrototype,root);
        }

        return false; 
    }

    /// <summary>
    /// Marks the step shown before the dialog opens; m_paras[1] and m_paras[0] must be numeric,
    /// since uint.Parse throws otherwise. TutorialDialogEnd completes the step, and this always
    /// returns false.
    /// </summary>
    public bool HandleTutoDialog(TutorialPrototype tutorialPrototype)
    {
        SetCurTutoId();
 
        IsInTutorial = true;

        Hero.MyHero.Controller.ResetAllInput();

        NpcChatForm npcChatForm = (MainUILayer.Instance.PushForm("NpcChatForm") as NpcChatForm);
     
        npcChatForm.SetData(NpcChatForm.NPC_CHAT_TYPE.NPC_CHAT_DAILOG, uint.Parse(tutorialPrototype.m_paras[1]), uint.Parse(tutorialPrototype.m_paras[0]), 0, TutorialDialogEnd, true);

        return false;
    }


    /// <summary>
    /// Shows the joystick at its initial position and hints it; the step is marked shown and the
    /// mouse handler registered only when the hint succeeds, so a failed hint is retried by a later
    /// CheckForm.
    /// </summary>
    public bool HandleJoyStickMove(TutorialPrototype tutorialPrototype)
    {
        Hero.MyHero.Controller.ResetAllInput();
        GameObject joyStickGo = Hero.MyHero.Controller.m_TouchInput.GetJoystick().gameObject;

        if (joyStickGo!= null)
        {
            Hero.MyHero.Controller.m_TouchInput.GetJoystick().Show(true, Joystick.InitPosition, true);

            _tutorialMode = TutorialMode.Tutorial_JoyStrick;

            bool isHint = BeginHint(joyStickGo, tutorialPrototype);
            if (isHint)
            {
                SetCurTutoId();
                Hero.MyHero.Controller.m_TouchInput.RigsterDelegate(OnMouseHandler);
            }          
        }

        return false;
    }

    public bool HandleClickButton(TutorialPrototype tutorialPrototype, GameObject root)
    {
        if(null == m_TutorialTargetObject)
        {
            m_TutorialTargetObject = GetHintGO(tutorialPrototype, root);
        }

        // switch btn
        if (m_isInSwitchBtn
            && null == m_TutorialTargetObject)
        {
            ProcessTutorialProto(Hero.MyHero.m_tutorialPrototype);
            m_isInSwitchBtn = false;
            return true;
        }

        // The target's form is covered in its layer stack; wait, keeping the cached target for the
        // next call.
        if (null != m_TutorialForm 
            && null != m_TutorialForm.baseLayerStack
            && !m_TutorialForm.IsInTopForm())
        {
            return false;
        }

        // No target can be found, so the tutorial is dropped with or without the lock, and later
        // CheckForm calls stop at the null prototype.
        if (null == m_TutorialTargetObject)
        {
            if (m_isLockForm)
            {
                IsInTutorial = false;
                Hero.MyHero.m_tutorialPrototype = null;
                return false;
            }


            IsInTutorial = false;
            Hero.MyHero.m_tutorialPrototype = null;
            return false;
        }

       

        // During a form animation the cached target is kept and the step is retried later.
        if (IsPlayFormAnim())
        {
            Debuger.Log("IsPlayFormAnim");
            return false;
        }

        // An inactive target cancels the tutorial only while buttons are locked; without the lock
        // it just logs and waits.
        if (!m_TutorialTargetObject.activeInHierarchy
            && m_isLockForm)
        {
            Debuger.Log("!m_TutorialTargetObject.activeInHierarchy && m_isLockForm");
            IsInTutorial = false;
            Hero.MyHero.m_tutorialPrototype = null;
            return false;
        }

        if (m_TutorialTargetObject.activeInHierarchy)
        {
            _tutorialMode = TutorialMode.Tutorial_ClickButton;

            // Once the hint is shown, the step is marked, input is reset, the touch controller is
            // turned off and any automatic action ends.
            bool isHint = BeginHint(m_TutorialTargetObject, tutorialPrototype);
            if (isHint)
            {
                SetCurTutoId();
                Hero.MyHero.Controller.ResetAllInput();
                Hero.MyHero.Controller.EnableTouchInputController(false);
                Hero.MyHero.Controller.EndAutoAction();
            }
        }
        else
        {
            Debuger.Log("m_TutorialTargetObject.activeInHierarchy false");
        }

        return false;
    }

    /// <summary>
    /// Returns the UI to the main view, moves to the next step, then pushes the form named in
    /// m_paras[0]; no hint is shown, and ProcessTutorialProto marks such steps as needing no lock.
    /// </summary>
    public bool HandlePushForm(TutorialPrototype tutorialPrototype, GameObject root)
    {
        MainUILayer.Instance.PopAllFormUntilType(FormType.FORM_TYPE_MAINVIEW);
        SendCurTutorialComplete();
        MainUILayer.Instance.PushForm(tutorialPrototype.m_paras[0]);

        return false;
    }

    /// <summary>
    /// Among enabled GameItemSlot objects under root, the first holding an item whose entry id
    /// equals excommand (parsed as ulong) gets the hint; the target's parent scroll view receives
    /// that slot's nIndex first. Always returns false.
    /// </summary>
    public bool HandleClickItemButton(TutorialPrototype tutorialPrototype, GameObject root)
    {
        if (null == m_TutorialTargetObject)
        {
            m_TutorialTargetObject = GetHintGO(tutorialPrototype, root);
        }

        if (m_TutorialTargetObject != null
            && m_TutorialTargetObject.activeInHierarchy
            && !IsPlayFormAnim())
        {
            UIItemGrid uiItemGrid = m_TutorialTargetObject.GetComponentInChildren(typeof(UIItemGrid)) as UIItemGrid;
            GameItemSlot[] gameItemSlotArrary = root.GetComponentsInChildren<GameItemSlot>();

            for (int i = 0; i < gameItemSlotArrary.Length; i++)            
            {
                if (gameItemSlotArrary[i].enabled &&
                    gameItemSlotArrary[i].GetItemData<Item>() != null
                    && gameItemSlotArrary[i].GetItemData<Item>().GetEntryId() == ulong.Parse(tutorialPrototype.excommand))
                {
                    GameObject go = gameItemSlotArrary[i].gameObject;
                    if (go != null)
                    {
                        GameItemSlot bagHeroItem = go.GetComponent(typeof(GameItemSlot)) as GameItemSlot;

                        UIScrollView uiScrollView = m_TutorialTargetObject.GetComponentInParent(typeof(UIScrollView)) as UIScrollView;
                        if (uiScrollView != null)
                        {
                            uiScrollView.SetDragAmount(bagHeroItem.nIndex);
                        }

                        _tutorialMode = TutorialMode.Tutorial_ClickGridItem;

                        bool isHint = BeginHint(go, tutorialPrototype);
                        if (isHint)
                        {
                            Hero.MyHero.Controller.ResetAllInput();
                            Hero.MyHero.Controller.EnableTouchInputController(false);
                            Hero.MyHero.Controller.m_MovementComponent.StopFindWay(false);
                            Hero.MyHero.Controller.EndAutoAction();

                            SetCurTutoId();
                        }
                        return false;
                    }
                }
            }

        }

        return false;
    }
    /// <summary>
    /// Converts the delay in milliseconds to seconds, e.g. 2000 waits 2 seconds; zero starts the
    /// coroutine with no wait.
    /// </summary>
    public void ActiveTutorial(TutorialPrototype tutorialPrototype)
    {
        m_TutorialTargetObject = null;
        if (tutorialPrototype.delay != 0)
        {
            StartCoroutine(ActiveTutorial(tutorialPrototype.delay/1000f, tutorialPrototype));
        }
        else
        {
            StartCoroutine(ActiveTutorial(0, tutorialPrototype));
        }
    }

    /// <summary>
    /// After the wait, the prototype becomes current, is parsed and is handed to CheckForm with its
    /// own lock need; the target is cleared again so that nothing set during the wait is reused.
    /// </summary>
    public IEnumerator ActiveTutorial(float time, TutorialPrototype tutorialPrototype)
    {
        if (time != 0)
        {
            yield return new WaitForSeconds(time);
        }

        m_TutorialTargetObject = null;

        Hero.MyHero.m_tutorialPrototype = tutorialPrototype;

        ProcessTutorialProto(tutorialPrototype);

        CheckForm(false, tutorialPrototype.m_NeedLock);

        CastbarForm form = HintUILayer.Instance.GetCastbarForm();
        if (form.TargetOpenType == CastbarForm.OpenType.Teleport_Hint_Type)
        {
            form.EndShowProgreesBar(false);
        }
    }

    /// <summary>
    /// Parses a prototype only once, since a non-empty m_command returns at once. The form is
    /// "verb|A-B-C": the dashed path goes to m_paras only when exactly one '|' is present, e.g.
    /// "click|FormA-ButtonB" gives m_command "click" and m_paras ["FormA", "ButtonB"].
    /// </summary>
    public void ProcessTutorialProto(TutorialPrototype tutorialPrototype)
    {
        if (tutorialPrototype == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(tutorialPrototype.m_command))
        {
            return;
        }

        tutorialPrototype.m_NeedLock = true;

        string [] command = tutorialPrototype.command.Split('|');
        if (command.Length == 0)
        {
            return;
        }

        tutorialPrototype.m_command = command[0];

        if (command.Length == 2)
        {
            tutorialPrototype.m_paras = command[1].Split('-');
        }

        tutorialPrototype.m_targetFormType = GetTargetFormType(tutorialPrototype.m_paras);


        // With three or more '|' parts, excommand holds a check button name, a required state (1
        // means on) and a prerequisite tutorial id, e.g. "btnX|1|42"; int.Parse throws on
        // non-numeric parts.
        string [] excommand = tutorialPrototype.excommand.Split('|');
        if (excommand.Length >= 3)
        {
            tutorialPrototype.m_checkBtnName = excommand[0];
            tutorialPrototype.m_checkBtnState = int.Parse(excommand[1]) == 1 ? true : false;
            tutorialPrototype.m_checkTutorailId = int.Parse(excommand[2]);
        }

        // NPC chat targets and pushform steps run without their form being locked.
        if (tutorialPrototype.m_targetFormType == FormType.FORM_TYPE_NPCCHAT || tutorialPrototype.m_command == "pushform")
        {
            tutorialPrototype.m_NeedLock = false;
        }
    }

    /// <summary>
    /// Searches client-side, active triggers for this quest: type 2 on accept, type 3 otherwise,
    /// and the first match in dictionary order wins. Returns true only when a prototype is found,
    /// the hero has a controller, and the step is started.
    /// </summary>
    public bool TriggerTutorial(uint questid, bool isAccept)
    {
        uint tutorialId = 0;

       
        var etor  = TutorialTrigger.mTemplateList.GetEnumerator();

        while (etor.MoveNext())
        {
            if(etor.Current.Value.triggerValue == questid)
            {
                if (etor.Current.Value.isServerTrigger == 0)
                {
                    if (etor.Current.Value.active == 1)
                    {
                        if (etor.Current.Value.triggerType == 2 && isAccept && etor.Current.Value.triggerValue == questid)
                        {
                            tutorialId = etor.Current.Value.tutorialId;
                            break;
                        }
                        else if (etor.Current.Value.triggerType == 3 && !isAccept && etor.Current.Value.triggerValue == questid)
                        {
                            tutorialId = etor.Current.Value.tutorialId;
                            break;
                        }
                    }
                }
            }
        }

        etor.Dispose();

        if (tutorialId == 0)
        {
            return false;
        }

        TutorialPrototype tutorialPrototype = null;
        if (TutorialPrototype.mTemplateList.TryGetValue(tutorialId, out tutorialPrototype)
            && null != Hero.MyHero.Controller)
        {
            ActiveTutorial(tutorialPrototype);
            return true;
        }
        return false;
    }
}
