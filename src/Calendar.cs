/// <summary>
/// Static Gregorian calendar helpers for the leap-year rule, month lengths and a weekday number.
/// </summary>
public class Calendar
{

    /// <summary>
    /// Counts days since a fixed origin: one per earlier year, days before the month, the day
    /// itself, earlier leap days, and one more after February in a leap year. The result mod 7 runs
    /// 0 to 6, and the month must be 1 to 12. For year 5, month 3, day 1: 4 + 59 + 1 + 1 = 65,
    /// giving 2.
    /// </summary>
    public static int getWeekday(int year,int month,int day)
    {

        int[] days = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };
        int numOfDay = (year - 1) + days[month - 1] + day;
        int w = numOfDay;
        int v = (year - 1) / 4 - (year - 1) / 100 + (year - 1) / 400;
        int u;
        if (IsLeapYear(year) && month > 2)
        {
            u = 1;
        }
        else
        {
            u = 0;
        }
        numOfDay = w + (v + u);
        return numOfDay % 7;
    }

    public static bool IsLeapYear(int year)
    {

        return year % 100 != 0 && year % 4 == 0 || year % 400 == 0;


    }

    /// <summary>
    /// Returns 0 for a month outside 1 to 12.
    /// </summary>
    public static int getDaysFormOneMonth(int month,int year)
    {
        switch (month)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 8:
            case 10:
            case 12:
                return 31;
            case 4:
            case 6:
            case 9:
            case 11:
                return 30;
            case 2:
                if (IsLeapYear(year))
                {
                    return 29;
                }
                else
                {
                    return 28;
                }
        }
        return 0;
    }

}
