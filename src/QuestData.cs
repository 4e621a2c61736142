// One question of a questionnaire, its answers and the answer chosen.
public class QuestData
{
    public string quest;
    public string[] repy = new string[4];
    public byte repyId;
}
