using UnityEngine;

// The gang activity view that the gang panel shows under two tabs (GangGame1, GangGame2); ShowContent picks the tab's content.
public class GangGame : MonoBehaviour
{
    public static GangGame mInstance;
    public bool showGameContent = true;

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

    public void ShowContent(bool gameContent)
    {
        showGameContent = gameContent;
    }
}
