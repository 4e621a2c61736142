using ZalleVik;

// The quest tracking list of the main view; marked dirty when the quests change.
public class GameUIQuestTrack : DirtyNode
{
    public static GameUIQuestTrack Instance;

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
}
