/*
 * Role select screen for up to three characters from the game server's character list. OnOpen
 * picks the slot whose low GUID matches the hero's selectGUID; OnReset fills the three label rows
 * and selection marks; the role buttons change m_selectIndex and mark the form dirty. Enter stores
 * the chosen GUID and asks the server to select that character, while going back logs out and
 * stops both server sessions.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class RoleSelectorView : AnimationForm
{
    /// <summary>
    /// OnReset walks lblRoleNames' length and indexes the other arrays with the same i, so all four
    /// arrays need equal length.
    /// </summary>
    public UILabel[] lblRoleNames = new UILabel[3];
    public UILabel[] lblRoleLevels = new UILabel[3];
    public UILabel[] lblRoleClasses = new UILabel[3];
    public GameObject[] selectMarks = new GameObject[3];
    public GameObject gbCreate;

    private int m_selectIndex = 0;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SELECTCHARACTER;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Falls back to slot 0 when no character matches; if several match, the last one wins.
        m_selectIndex = 0;
        List<GC_CharacterItem> roles = Hero.MyHero.GameServerSession.m_CharacterHandler.Characters;
        for (int i = 0; i < roles.Count; i++)
        {
            if (ObjectDef.GET_LOW_GUID(roles[i].characterGuid) == Hero.MyHero.selectGUID)
            {
                m_selectIndex = i;
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        List<GC_CharacterItem> roles = Hero.MyHero.GameServerSession.m_CharacterHandler.Characters;
        for (int i = 0; i < lblRoleNames.Length; i++)
        {
            // Slots beyond the character count are blanked and unmarked.
            bool have = i < roles.Count;
            if (lblRoleNames[i] != null)
            {
                lblRoleNames[i].text = have ? roles[i].name : string.Empty;
            }
            if (lblRoleLevels[i] != null)
            {
                lblRoleLevels[i].text = have ? roles[i].level.ToString() : string.Empty;
            }
            if (lblRoleClasses[i] != null)
            {
                lblRoleClasses[i].text = have ? DataManager.GetPlayerClassById(roles[i].cls) : string.Empty;
            }
            if (selectMarks[i] != null)
            {
                selectMarks[i].SetActive(have && i == m_selectIndex);
            }
        }
        if (gbCreate != null)
        {
            // The create button shows only while fewer than three characters exist.
            gbCreate.SetActive(roles.Count < 3);
        }
    }

    public static void OutLogin()
    {
        // Logs out of the platform plugin, stops both sessions, then switches to the login panel.
        AppGame.Instance.m_UnityPlugin.DoLogout(false);
        Hero.MyHero.GameServerSession.StopSession();
        Hero.MyHero.GlobalServerSession.StopSession();
        MainUILayer.Instance.SwitchForm("Login_Panel");
    }

    // The selector gives way to the world: the forms of the login (the creator among them) are
    // destroyed, so FormManager.LoadSceneFinished pushes the main view once the map has loaded.
    public void LoadMap(bool isAsync)
    {
        // Forms are cleared before the scene load starts.
        FormManager.Instance.ClearAllForms();
        AppGame.Instance.LoadScene(isAsync);
    }

    void SelectRole(int index)
    {
        // Clicks on an empty slot are ignored.
        if (index < Hero.MyHero.GameServerSession.m_CharacterHandler.Characters.Count)
        {
            m_selectIndex = index;
            Dirty(true);
        }
    }

    void OnClickRole1()
    {
        SelectRole(0);
    }

    void OnClickRole2()
    {
        SelectRole(1);
    }

    void OnClickRole3()
    {
        SelectRole(2);
    }

    void OnClickEnter()
    {
        List<GC_CharacterItem> roles = Hero.MyHero.GameServerSession.m_CharacterHandler.Characters;
        // Does nothing when the chosen slot is empty, for example with no characters.
        if (m_selectIndex >= roles.Count)
        {
            return;
        }
        // Only the low GUID is kept, which is what OnOpen compares against to reselect this
        // character next time.
        Hero.MyHero.selectGUID = ObjectDef.GET_LOW_GUID(roles[m_selectIndex].characterGuid);
        Hero.MyHero.GameServerSession.m_CharacterHandler.SendSelectCharacter(roles[m_selectIndex].characterGuid, false);
    }

    void OnClickCreate()
    {
        MainUILayer.Instance.SwitchForm("RoleCreator");
    }

    void OnClickGoback()
    {
        OutLogin();
    }
}
