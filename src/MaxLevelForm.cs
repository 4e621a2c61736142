/*
 * Lets the player spread paragon points locally before saving. Opening asks the server for paragon
 * info, and each PARAGON_INFO reply and every reset copy the server's remaining points and six
 * slot values into local copies. Add buttons move one point from m_remain into a slot, and Save
 * sends the whole local array. The reset button only sends a request, so the display changes when
 * the next info reply arrives.
 */
using ZalleVik;

public class MaxLevelForm : TableForm
{
    public static MaxLevelForm mInstance;

    public UILabel lblRemainPoint;
    public UILabel[] lblPoints = new UILabel[6];

    private uint[] m_curPoints = new uint[6];
    private uint m_remain;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MAX_LEVEL;
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.GameServerSession.m_ParagonHandler.SendGetParagonInfo();
    }

    protected override void OnReset()
    {
        base.OnReset();
        ShowNum();
    }

    // Takes the server's values again, dropping points spread but not yet saved.
    public void ShowNum()
    {
        ParagonHandler handler = Hero.MyHero.GameServerSession.m_ParagonHandler;
        m_remain = handler.remainPoint;
        // Assumes pointValueArr holds at least six values, one per slot.
        for (int i = 0; i < m_curPoints.Length; i++)
        {
            m_curPoints[i] = handler.pointValueArr[i];
        }
        RefreshLabels();
    }

    void RefreshLabels()
    {
        lblRemainPoint.text = m_remain.ToString();
        // Stops at the shorter of the two arrays and skips unassigned labels.
        for (int i = 0; i < lblPoints.Length && i < m_curPoints.Length; i++)
        {
            if (lblPoints[i] != null)
            {
                lblPoints[i].text = m_curPoints[i].ToString();
            }
        }
    }

    void AddPoint(int index)
    {
        // Guards the unsigned count, since decrementing 0 would wrap to 4294967295. With 3 points
        // left, two clicks on the second button leave 1 and add 2 to m_curPoints[1].
        if (m_remain == 0)
        {
            return;
        }
        m_remain--;
        m_curPoints[index]++;
        RefreshLabels();
    }

    void OnClickAdd1() { AddPoint(0); }
    void OnClickAdd2() { AddPoint(1); }
    void OnClickAdd3() { AddPoint(2); }
    void OnClickAdd4() { AddPoint(3); }
    void OnClickAdd5() { AddPoint(4); }
    void OnClickAdd6() { AddPoint(5); }

    void OnClickSave()
    {
        Hero.MyHero.GameServerSession.m_ParagonHandler.SendSetParagonInfo(m_curPoints);
    }

    void OnClickResetPoint()
    {
        Hero.MyHero.GameServerSession.m_ParagonHandler.SendResetParagon();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // An inactive form ignores the reply; OnReset reloads the values anyway.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.PARAGON_INFO)
        {
            ShowNum();
        }
    }
}
