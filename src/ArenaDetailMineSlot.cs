/*
 * Builds the one-line text for an arena fight-history entry from a FightRecord and shows it in the
 * label. Two localized templates are used depending on record.positive, and they take their
 * arguments in a different order. A rank of 0 is shown as a fixed localized string rather than a
 * number. The result is also stored in record.str, which AsyncArenaForm.OnClickShare reads, so
 * only records already drawn by a slot carry share text.
 */
using static Hero;
using ZalleVik;
using UnityEngine;

public class ArenaDetailMineSlot : UIItemSlot
{
    public UILabel info;
    AsyncSmash.FightRecord record;

    protected override void OnReset()
    {
        base.OnReset();
        record = GetItemData<AsyncSmash.FightRecord>();
        if (record != null)
        {
            string ret;
            if (record.positive)
            {
                // The rank-change text here starts from a fixed string and is replaced only on a
                // win. For example, selfOldRank 50 and targetOldRank 30 gives the formatted text
                // with 30, while self 30 and target 50 keeps the default. When both ranks are 0,
                // maxRank is used instead.
                string rankText = DataManager.GetStringLangById(510001440);
                if (record.isWin)
                {
                    if (record.targetOldRank != 0)
                    {
                        if (record.selfOldRank == 0)
                        {
                            rankText = string.Format(DataManager.GetStringLangById(510001441), record.targetOldRank);
                        }
                        else if (record.targetOldRank < record.selfOldRank)
                        {
                            rankText = string.Format(DataManager.GetStringLangById(510001441), record.targetOldRank);
                        }
                    }
                    if ((record.selfOldRank == 0) && (record.targetOldRank == 0))
                    {
                        rankText = string.Format(DataManager.GetStringLangById(510001441), record.maxRank);
                    }
                }
                ret = string.Format(DataManager.GetStringLangById(510001442), new object[] { record.selfOldRank == 0 ? DataManager.GetStringLangById(510001443) : string.Format(DataManager.GetStringLangById(510001444), record.selfOldRank), record.playerName, record.targetOldRank == 0 ? DataManager.GetStringLangById(510001443) : string.Format(DataManager.GetStringLangById(510001444), record.targetOldRank), record.isWin ? DataManager.GetStringLangById(510001446) : DataManager.GetStringLangById(510001447), rankText });
            }
            else
            {
                string str = DataManager.GetStringLangById(510001448);
                // On this branch the text changes only for a win while selfOldRank is nonzero. A
                // targetOldRank of 0 uses maxRank. A numerically larger target rank, for example
                // self 20 and target 35, uses 35.
                if (record.isWin && (record.selfOldRank != 0))
                {
                    if (record.targetOldRank == 0)
                    {
                        str = string.Format(DataManager.GetStringLangById(510001449), record.maxRank);
                    }
                    else if (record.targetOldRank > record.selfOldRank)
                    {
                        str = string.Format(DataManager.GetStringLangById(510001449), record.targetOldRank);
                    }
                }
                ret = string.Format(DataManager.GetStringLangById(510001450), new object[] { record.playerName, record.targetOldRank == 0 ? DataManager.GetStringLangById(510001443) : string.Format(DataManager.GetStringLangById(510001444), record.targetOldRank), record.selfOldRank == 0 ? DataManager.GetStringLangById(510001443) : string.Format(DataManager.GetStringLangById(510001444), record.selfOldRank), record.isWin ? DataManager.GetStringLangById(510001446) : DataManager.GetStringLangById(510001447), str });
            }
            record.str = ret;
            info.text = ret;
        }
    }
}
