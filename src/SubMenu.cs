/*
 * Controls the secondary menu panel and its gang, gang-build-dine, world-boss and exit-door
 * widgets. Static flags such as isOpenGangMatch and isWorldBossMatch are set elsewhere and only
 * read here, when SetGangView or SetWorldBossView refreshes the widgets. The live component
 * registers itself in Awake and clears the static slot in OnDestroy only if it still holds it.
 * Because of that, SetBossNum does nothing when no menu exists.
 */
using UnityEngine;

public class SubMenu : MonoBehaviour
{
    public static bool isOpenGangMatch = false;
    public static bool isOpenGangMap = false;
    public static bool isWorldBossMatch = false;
    public static bool isWorldBossLastMatch = false;
    public static float worldBossTimer = -1f;
    public static float curTimer = 0f;

    private static SubMenu mInstance;
    public static SubMenu Instance
    {
        get { return mInstance; }
    }

    public GameObject gbMenu;
    public GameObject gbGang;
    public GameObject gbGangBuildDine;
    public GameObject gbWorldBoss;
    public GameObject btnDoor;
    public UILabel lblBossNum;

    [HideInInspector]
    public bool m_bShowMenu = true;

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    public static void SetBossNum()
    {
        if (mInstance == null || mInstance.lblBossNum == null)
        {
            return;
        }
        // Falls back to 0 when the hero has no gang or no gang info.
        int count = 0;
        if (Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_gangInfo != null)
        {
            count = (int)Hero.MyHero.m_gang.m_gangInfo.activityOpenBossCount;
        }
        mInstance.lblBossNum.text = count.ToString();
    }

    public void ResetMenus()
    {
        // Activates the whole menu object but leaves the sub menu collapsed.
        gameObject.SetActive(true);
        m_bShowMenu = false;
        SetMenuState();
    }

    public void SetMenuState()
    {
        if (gbMenu != null)
        {
            gbMenu.SetActive(m_bShowMenu);
        }
    }

    public bool CheckSubMenuState(bool state)
    {
        return m_bShowMenu == state;
    }

    public void SetGangView()
    {
        if (gbGang != null)
        {
            // Either the gang match flag or the gang map flag shows the gang widget; the boss
            // count is refreshed along with it.
            gbGang.SetActive(isOpenGangMatch || isOpenGangMap);
        }
        SetBossNum();
    }

    public void SetGangBuildDine(bool isShow)
    {
        if (gbGangBuildDine != null)
        {
            gbGangBuildDine.SetActive(isShow);
        }
    }

    public void SetWorldBossView()
    {
        if (gbWorldBoss != null)
        {
            gbWorldBoss.SetActive(isWorldBossMatch);
        }
    }

    public void ShowDoorBtn()
    {
        if (btnDoor == null)
        {
            return;
        }
        MapInfo mapInfo = Hero.MyHero.mapInfo;
        // Shown only when map info is present and DataManager allows leaving that map type and
        // subtype.
        btnDoor.SetActive(mapInfo != null && DataManager.CanLeaveInstanceMapType((MapInfo.EMAPTYPE)mapInfo.maptype, (MapInfo.EMAPSUBTYPE)mapInfo.subType));
    }
}
