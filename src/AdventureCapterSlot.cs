using UnityEngine;
using ZalleVik;

public class AdventureCapterSlot : UIItemSlot
{
    public GameObject questObj;
    public UILabel lblCapter;
    public UILabel lblDesc;
    public GameObject gbLock;
    public GameObject gbRewardGot;
    public GameObject gbRedPoint;
    public UIButton btnGetReward;

    [HideInInspector]
    public bool isOpen = false;

    private AdventureCapterData m_data;

    protected override void OnReset()
    {
        base.OnReset();
        m_data = GetItemData<AdventureCapterData>();
        if (m_data == null)
        {
            return;
        }
        lblCapter.text = m_data.capterNum.ToString();
        lblDesc.text = m_data.descStr;
        RefreshState();
    }

    // Chapters past the reached one stay locked; only a claimable one (state 1) can be claimed.
    void RefreshState()
    {
        gbLock.SetActive(m_data.capterNum > m_data.currCapter);
        gbRewardGot.SetActive(m_data.m_CamputeState == 2);
        if (gbRedPoint != null)
        {
            gbRedPoint.SetActive(m_data.isQuestRewardNotGet);
        }
        UnityHelper.SetBtn(btnGetReward, m_data.m_CamputeState == 1, string.Empty);
    }

    // With toggle the slot flips its own state; otherwise it is set to open.
    public void ChangeIsOpen(bool toggle, bool open)
    {
        isOpen = toggle ? !isOpen : open;
        TweenScale.Begin(questObj, 0.2f, new Vector3(isOpen ? 1.0f : 0.0f, 1.0f, 1.0f));
    }

    // Claiming a chapter opens the one after it, which is this slot.
    public void ActiveRisk()
    {
        if (m_data == null)
        {
            return;
        }
        m_data.currCapter = m_data.capterNum;
        RefreshState();
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        if (AdventureBookView.Instance != null)
        {
            AdventureBookView.Instance.openSlotIndex = nIndex;
        }
    }

    void OnClickGetReward()
    {
        if (m_data != null && AdventureBookView.Instance != null)
        {
            AdventureBookView.Instance.GetCapterReward(m_data.capterNum);
        }
    }
}
