public class NoticeDef
{
}
