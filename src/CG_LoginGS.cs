public class CG_LoginGS
{
}
