// Gang activity kinds of the activity packet; the numbers of GangActivityType.
public enum GANG_ACTIVITY
{
    GANG_ACTIVITY_DINE = (int)GangActivityType.GANG_ACTIVITY_DINE,
}
