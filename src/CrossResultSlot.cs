/*
 * Fills one result row from its CrossResult data: the class icon, name, level, kill, best kill,
 * death, arrow kill and contribution counts, and a leader marker that is active only for the
 * leader.
 */
using UnityEngine;
using ZalleVik;

// One player of the cross-server war's result (CrossWarResultView's gridblue and gridred).
public class CrossResultSlot : UIItemSlot
{
    public UISprite playerClass;
    public UILabel playerName;
    public UILabel level;
    public UILabel killNum;
    public UILabel maxKill;
    public UILabel deadNum;
    public UILabel killArrowNum;
    public UILabel contribute;
    public GameObject leaderObj;

    protected override void OnReset()
    {
        base.OnReset();
        CrossResult data = GetItemData<CrossResult>();
        // A slot with no CrossResult keeps whatever its widgets showed before.
        if (data != null)
        {
            IconSet.Instance.SetPlayerHeadIconClass(playerClass, (PlayerClass)data.cls);
            playerName.text = data.name;
            level.text = data.lv.ToString();
            killNum.text = data.killNum.ToString();
            maxKill.text = data.maxkillPlayrenum.ToString();
            deadNum.text = data.deadnum.ToString();
            killArrowNum.text = data.killArrowNum.ToString();
            contribute.text = data.gangContribute.ToString();
            leaderObj.SetActive(data.isleader);
        }
    }
}
