// Week days as System.DayOfWeek numbers them (Sunday 0), which are also the bit positions of a module's week mask;
// eAll follows them and Everyday is the mask with all seven bits.
public enum WeekName
{
    eSunday = (int)System.DayOfWeek.Sunday,
    eMonday = (int)System.DayOfWeek.Monday,
    eTuesday = (int)System.DayOfWeek.Tuesday,
    eWednesday = (int)System.DayOfWeek.Wednesday,
    eThursday = (int)System.DayOfWeek.Thursday,
    eFriday = (int)System.DayOfWeek.Friday,
    eStaturday = (int)System.DayOfWeek.Saturday,
    eAll = 7,
    Everyday = 0x7F,
}
