/*
 * Shows another player's fight attributes. Each reset reads m_FightAttValues from the cached check
 * info of the inspected player, indexes it by ITEM_ATT_TYPE values, and writes each value as text
 * into its label. Nothing is written unless TargetPlayerForm has an instance.
 */
using ZalleVik;


public class TargetPlayerAttributeTableForm : TableForm
{
    //力量
    public UILabel m_lbl_strength;
    //智力
    public UILabel m_lbl_intelligence;
    //战斗力
    public UILabel m_lbl_power;
    //敏捷
    public UILabel m_lbl_agility;


    //攻击 物攻
    public UILabel m_lbl_physical_attack;
    //魔攻
    public UILabel m_lbl_magical_attack;
    //命中
    public UILabel m_lbl_hit;
    //暴击
    public UILabel m_lbl_critical;


    //生命
    public UILabel m_lbl_health;
    //物防
    public UILabel m_lbl_physical_defence;
    //魔防
    public UILabel m_lbl_magical_defence;
    //闪避
    public UILabel m_lbl_dodge;

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshTargetPlayerAttribute();
    }

    void RefreshTargetPlayerAttribute()
    {
        // With no TargetPlayerForm instance, the labels keep whatever text they held before.
        if (TargetPlayerForm.Instance == null)
            return;

        // Each line reads one attribute by its enum index, so m_FightAttValues must hold at least
        // as many entries as the largest index used here.
        m_lbl_power.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_ATTACK_POWER].ToString();   //战斗力
        m_lbl_health.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_MAX_HP].ToString();//生命
        m_lbl_physical_attack.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_MELEE_ATTACK_POWER].ToString();//物攻
        m_lbl_magical_attack.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_MAGIC_ATTACK_POWER].ToString();//魔攻
        m_lbl_physical_defence.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_MELEE_RESIST].ToString();//物防
        m_lbl_magical_defence.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_MAGIC_RESIST].ToString();//魔防
        m_lbl_critical.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_CRITICAL_LEVEL].ToString();    //暴击
        m_lbl_hit.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_HIT_RATE].ToString();//命中
        m_lbl_dodge.text = ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[(int)ITEM_ATT_TYPE.IAT_DODGE_RATE].ToString();//闪避
    }
}
