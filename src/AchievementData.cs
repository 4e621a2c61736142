// The player's progress on one achievement condition: the count reached and the achievement of that
// condition the player is working on.
public class AchievementData
{
    public uint conditionProtoId;
    public uint num;
    public uint achievenemId;

    public enum FinishedState
    {
        Not_Finished = 1,
        Has_Finished = 2,
        Can_Reward = 4,
    }

    // Condition type 80 counts down: it is reached when the count is at or below the target.
    static bool IsReached(Achievement achievement, uint num)
    {
        AchievementProto proto;
        if (AchievementProto.mTemplateList.TryGetValue(achievement.conditionid, out proto) && proto.conditiontype == 80)
        {
            return num <= achievement.conditionnum;
        }
        return num >= achievement.conditionnum;
    }

    // The achievement being worked on, when its target is reached; otherwise null.
    public Achievement GetCurrFinishedState()
    {
        Achievement achievement;
        if (Achievement.mTemplateList.TryGetValue(achievenemId, out achievement) && IsReached(achievement, num))
        {
            return achievement;
        }
        return null;
    }

    // Achievements before the current one of their condition are finished; the current one can be
    // rewarded once its target is reached; a condition with no current one left is all finished.
    public static FinishedState CanGetReward(Achievement achievement)
    {
        AchievementData data = achievement._data;
        if (data == null)
        {
            Hero.MyHero._achievements.TryGetValue(achievement.conditionid, out data);
        }
        if (data == null)
        {
            return FinishedState.Not_Finished;
        }
        if (data.achievenemId == 0 || achievement.id < data.achievenemId)
        {
            return FinishedState.Has_Finished;
        }
        if (achievement.id == data.achievenemId && IsReached(achievement, data.num))
        {
            return FinishedState.Can_Reward;
        }
        return FinishedState.Not_Finished;
    }

    public static string GetAchievementDesc(Achievement achievement)
    {
        return string.Format(DataManager.GetStringLangById(achievement.descid), achievement.conditionnum);
    }

    public static string GetAchievementProgress(Achievement achievement, uint num)
    {
        return string.Format("{0}/{1}", num, achievement.conditionnum);
    }

    // The attribute reward, e.g. "Attack+20"; empty when there is none.
    public static string GetAttrDesc(Achievement achievement)
    {
        if (achievement.rewardattrid < 0 || achievement.rewardattrid >= UnitDef.FIGHT_ATTRIBUTES.Length)
        {
            return string.Empty;
        }
        return UnitDef.FIGHT_ATTRIBUTES[achievement.rewardattrid] + "+" + achievement.rewardattnum;
    }

    // The title reward's name; empty when there is none.
    public static string GetTitleDesc(Achievement achievement)
    {
        if (achievement.rewardtitleid == 0)
        {
            return string.Empty;
        }
        return DataManager.GetTitleById(achievement.rewardtitleid);
    }
}
