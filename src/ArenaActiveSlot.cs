/*
 * Shows when one timed activity is open and sends a click to that activity's form. OnReset reads
 * the Struct_ModuleConfig item and caches it. It builds a weekday line from the week bit mask,
 * then one line for each open window from the paired start and end time lists. OnClickEnter
 * switches on the cached config id to push the matching form. It does nothing for other ids, or if
 * no config has been cached.
 */
using ZalleVik;
using UnityEngine;

public class ArenaActiveSlot : UIItemSlot
{
    public UILabel timeRemain;
    private Struct_ModuleConfig module;
    bool canEnter;
    protected override void OnReset()
    {
        base.OnReset();
        module = GetItemData<Struct_ModuleConfig>();

        if (module != null)
        {
            string strWeek = string.Empty;
            if (module.week == (int)WeekName.Everyday)
            {
                strWeek = DataManager.GetStringLangById(510001435);
            }
            else
            {
                // Bit i of week marks one day. Bit 0 gets its own text, and bits 1 to 6 get a
                // prefix followed by the Chinese numeral i. The first day found is preceded by a
                // leading text, and later days are joined with "、".
                for (int i = 0; i < 7; ++i)
                {
                    if ((1 << i & module.week) != 0)
                    {
                        if (strWeek == string.Empty)
                        {
                            strWeek += DataManager.GetStringLangById(510001436);
                        }
                        else
                        {
                            strWeek += "、";
                        }
                        if (i == 0)
                        {
                            strWeek += DataManager.GetStringLangById(510001437);
                        }
                        else
                        {
                            strWeek = strWeek + DataManager.GetStringLangById(510001438) + DataManager.GetChineseNum(i);
                        }
                    }
                }
            }

            string strTime = string.Empty;
            for (int i = 0; i < module.startOpenTime.Count; i++)
            {
                if (strTime != string.Empty)
                    strTime += ",\n";
                // Times are stored as hours.minutes floats. For example, 9.30 gives hour 9 and
                // minutes round((9.30-9)*100)=30, printed as "09:30". An end hour of 0 prints as
                // 24. endCloseTime needs at least as many entries as startOpenTime.
                strTime += string.Format("{0:D2}:{1:D2}-{2:D2}:{3:D2}", (int)module.startOpenTime[i],
                    Mathf.RoundToInt((module.startOpenTime[i] - (int)module.startOpenTime[i]) * 100),
                    (int)module.endCloseTime[i] == 0 ? 24 : (int)module.endCloseTime[i],
                    Mathf.RoundToInt((module.endCloseTime[i] - (int)module.endCloseTime[i]) * 100));
            }
            timeRemain.text = strWeek + "\n" + strTime + DataManager.GetStringLangById(510001439);
        }
    }

    void OnClickEnter()
    {
        if (module == null) return;
        switch (module.id)
        {
            case (int)ModuleConfig.JJC:
                MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_ARENA);
                break;
            case (int)ModuleConfig.BattleField:
                {
                    // The battlefield form also needs SetBtns(true) after it is pushed. The cast
                    // expects the pushed form to be a FightAreaView.
                    FightAreaView fightAreaView = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FIGHT_AREA) as FightAreaView;
                    fightAreaView.SetBtns(true);
                    break;
                }
            case (int)ModuleConfig.SmashEgg:
                MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SMASH);
                break;
        }
    }
}
