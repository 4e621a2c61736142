// Week days as bit positions of a module's week mask (bit i is day i, Monday first); Everyday is the mask with all seven bits.
public enum WeekName
{
    eMonday = 0,
    eTuesday = 1,
    eWednesday = 2,
    eThursday = 3,
    eFriday = 4,
    eStaturday = 5,
    eSunday = 6,
    eAll = 7,
    Everyday = 0x7F,
}
