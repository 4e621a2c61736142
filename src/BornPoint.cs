public class BornPoint
{
}
