public class TimeAndMax
{
}
