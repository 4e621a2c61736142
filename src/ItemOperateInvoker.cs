public class ItemOperateInvoker
{
}
