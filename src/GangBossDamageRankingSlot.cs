/*
 * Fills one damage-ranking row from its item data, and leaves the labels unchanged when
 * GetItemData returns null.
 */
using ZalleVik;

public class GangBossDamageRankingSlot : UIItemSlot
{
    public UILabel lblRank;
    public UILabel lblName;
    public UILabel lblDamage;


    GangBossDamageRankData data;

    protected override void OnReset()
    {
        base.OnReset();
        
        data = GetItemData<GangBossDamageRankData>();
        if (data != null)
        {
            lblRank.text = data.m_rank.ToString();
            // Damage is stored as a fraction, so 0.1234 shows as 12.34%.
            lblDamage.text = string.Format("{0}{1}", (data.m_Damage*100f).ToString("f2"),"%");
            lblName.text = data.m_PlayerName;
        }
    }
}
