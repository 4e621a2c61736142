// Conditions that TutorialComponent.CheckTriggerCondition matches against a step's triggertype (the next number cancels the step).
public static class EventTriggerType
{
    public const int RISING = 1;
}
