public class GangInformation
{
}
