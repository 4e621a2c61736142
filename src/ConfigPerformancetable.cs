/// <summary>
/// Settings tab that mirrors GameSetting's player-display options. OnReset loads the slider and
/// toggles, the toggle callbacks registered in OnOpen write each change back, and OnClose
/// unregisters them, applies the shield flags and saves. OnChangeShieldSetting packs not-same-gang
/// into bit 0x1 and stranger into 0x2, applies them locally and sends them to the server.
/// </summary>
public class ConfigPerformancetable : ZalleVik.TableForm
{
    public UISlider m_sl_displaylimit;
    public UIToggle m_tg_blocknotsamegang;
    public UIToggle m_tg_blockStranger;
    public UIToggle m_tg_blocknotselfeffect;

    public bool m_displayPlayerCountChanged;


    protected override void OnOpen()
    {
        base.OnOpen();

        m_tg_blocknotsamegang.onChange.Add(new EventDelegate(this, "OnBlockNotSameGang"));
        m_tg_blockStranger.onChange.Add(new EventDelegate(this, "OnBlockStranger"));
        m_tg_blocknotselfeffect.onChange.Add(new EventDelegate(this, "OnBlockNotSelfEffect"));

        m_tg_blocknotsamegang.optionCanBeNone = true;
        m_tg_blockStranger.optionCanBeNone = true;
        m_tg_blocknotselfeffect.optionCanBeNone = true;
    }

    protected override void OnClose()
    {
        m_tg_blocknotsamegang.onChange.Remove(new EventDelegate(this, "OnBlockNotSameGang"));
        m_tg_blockStranger.onChange.Remove(new EventDelegate(this, "OnBlockStranger"));
        m_tg_blocknotselfeffect.onChange.Remove(new EventDelegate(this, "OnBlockNotSelfEffect"));

        OnChangeShieldSetting();
        GameSetting.Instance.Save();
    }

    protected override void OnReset()
    {
        base.OnReset();

        // The slider holds the player count divided by 50, so 25 players shows as 0.5.
        m_sl_displaylimit.value = GameSetting.Instance.m_displayplayercount / 50f;

        m_tg_blocknotsamegang.value = GameSetting.Instance.m_blockdisplaynotsamegang;
        m_tg_blockStranger.value = GameSetting.Instance.m_blockdisplaystranger;
        m_tg_blocknotselfeffect.value = GameSetting.Instance.m_blockdisplaynotselfeffect;
    }

    void OnBlockNotSameGang()
    {
        GameSetting.Instance.m_blockdisplaynotsamegang = m_tg_blocknotsamegang.value;
        // The flag flips on each change, so turning a toggle on and back off leaves it false and
        // skips the refresh. This toggle's change reaches the shield flags only on close.
        m_displayPlayerCountChanged = !m_displayPlayerCountChanged;
    }

    void OnBlockStranger()
    {
        GameSetting.Instance.m_blockdisplaystranger = m_tg_blockStranger.value;
        m_displayPlayerCountChanged = !m_displayPlayerCountChanged;
        OnChangeShieldSetting();
    }

    void OnChangeShieldSetting()
    {
        uint shieldFlags = 0;

        if (GameSetting.Instance.m_blockdisplaynotsamegang)
            shieldFlags |= 0x1;

        if (GameSetting.Instance.m_blockdisplaystranger)
            shieldFlags |= 0x2;

        AppGame.Instance.ShieldPlayer(shieldFlags);
        GameSession.Instance.SendShieldSetting(shieldFlags);

        // After the flag triggers a player-count refresh it is cleared, so the next call does not
        // refresh again.
        if (m_displayPlayerCountChanged)
        {
            m_displayPlayerCountChanged = !m_displayPlayerCountChanged;
            AppGame.Instance.RefreshPlayerCount();
        }
    }

    void OnBlockNotSelfEffect()
    {
        GameSetting.Instance.m_blockdisplaynotselfeffect = m_tg_blocknotselfeffect.value;
    }
}
