// Activity show types (Activity.mShowType % 100); ActivityPrizeItemSlot fixes the two rank-prize types, 15 (consume, rank list 13) and 16 (recharge, rank list 12).
public enum ACTIVITY_SHOW_TYPE
{
    ACTI_TYPE_ConsumeRewardRandAll = 15,
    ACTIVITY_TYPE_GOLD_CONSUME = 1,
    ACTIVITY_TYPE_GOLD_CONSUME_EVERYDAY = 2,
    ACTIVITY_TYPE_ACCUMULATE_LOAD_COUNT = 3,
    ACTIVITY_TYPE_CONTINUE_LOAD_COUNT_DAY = 4,
    ACTIVITY_TYPE_RechargeDaily = 5,
    ACTIVITY_TYPE_RechargeActivity = 6,
    ACTIVITY_TYPE_RechargeRewardRandAll = 16,
}
