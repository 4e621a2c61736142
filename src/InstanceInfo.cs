using UnityEngine;

// The dungeon panel of the main view: shown while the hero is in a map that can be left, with the
// leave button.
public class InstanceInfo : MonoBehaviour
{
    public static InstanceInfo Instance;

    public GameObject gbNpcInfo;
    public UILabel lblLeavInstanceTime;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // Called every frame while the panel is open.
    public void Show()
    {
        if (!gameObject.activeSelf)
        {
            NGUITools.SetActive(gameObject, true);
        }
    }

    public void OnClickLeaveDungeon()
    {
        Hero.MyHero.GameServerSession.SendLeaveInstance();
    }
}
