/*
 * Holds two gang limits as compile-time constants, whose values are built into every place that
 * uses them.
 */
using ZalleVik;

public class GangDef
{
	public const uint GANG_ADD_CREATE_LIMIT_LEVEL = 20;	//公会创建时增加的限制
	public const uint GANG_COMBAT_DYNAMIC_MAX_NUM = 10;	//公会战报最大个数
}
