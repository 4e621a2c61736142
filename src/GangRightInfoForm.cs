/*
 * Two grid slots for the hero's own gang panel, each filling its labels from Hero.MyHero.m_gang
 * according to its grid index. GangAttrItemSlot shows one gang attribute per index, and
 * GangMsgItemSlot shows one gang message, reading the list in reverse order.
 */
using UnityEngine;
using ZalleVik;
internal class GangAttrItemSlot : UIItemSlot
{
    public UILabel lblValue;
    public UILabel lblName;

    void Start()
    {

    }

    void OnDestroy()
    {
    }

    protected override void OnReset()
    {
        // An index of -1 leaves the labels untouched.
        if (nIndex == -1)
            return;

        GangInformation gangInfo = Hero.MyHero.m_gang.m_gangInfo;
        // Indexes 0 to 5 each map to one name and value row; any other index leaves the labels
        // unchanged.
        switch (nIndex)
        {
            case 0:
                lblName.text = DataManager.GetCommonName( CommonName.eGangName) + ":";
                lblValue.text = gangInfo.name;
                break;
            case 1:
                lblName.text = DataManager.GetCommonName(CommonName.eGangMaster) + ":";
                lblValue.text = gangInfo.mastername;
                break;
            case 2:
                lblName.text = DataManager.GetCommonName( CommonName.eGangLevel)+ ":";
                lblValue.text = gangInfo.level.ToString();
                break;
            case 3:
                lblName.text = DataManager.GetCommonName( CommonName.eGangNumber)+ ":";
                // The member count comes from the loaded member list, not from gangInfo.
                lblValue.text = Hero.MyHero.m_gang.m_members.Count.ToString();
                break;
            case 4:
                lblName.text = DataManager.GetCommonName( CommonName.eGangExp)+ ":";
                lblValue.text = gangInfo.exp.ToString();
                break;
            case 5:
                lblName.text = DataManager.GetCommonName( CommonName.eGangMoney)+ ":";
                lblValue.text = gangInfo.money.ToString();
                break;
        }
    }
}

internal class GangMsgItemSlot : UIItemSlot
{
    public UILabel lblText;
    
    void Start()
    {
    }
    
    void OnDestroy()
    {
    }
    
    protected override void OnReset()
    {
        if (nIndex == -1)
            return;

        // Reads the message list backwards: with 5 messages, index 0 shows entry 4 and index 4
        // shows entry 0.
        lblText.text = Hero.MyHero.m_gang.m_GangMsg[Hero.MyHero.m_gang.m_GangMsg.Count - nIndex - 1];
    }
}
