/*
 * Shows the hero's wing: the icon and name of the item passed to ShowItem, the wing id as its
 * level, and current over maximum shield. Opening the form sends a wing query, and both a
 * WING_QUERY event and ShowItem rebuild it through OnReset. The activate and update buttons get
 * opposite flags depending on whether the hero has a wing, and each one sends its own request.
 */
using ZalleVik;

public class WingForm : TableForm
{
    public UISprite iconWing;
    public UILabel lblWingName;
    public UILabel lblWingLevel;
    public UILabel lblShield;
    public UIButton btnActive;
    public UIButton btnUpdate;

    private Item m_item;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_WING;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.GameServerSession.m_CharacterHandler.SendGetWingQuery();
    }

    public void ShowItem(Item item)
    {
        m_item = item;
        Dirty(true);
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (m_item != null)
        {
            DataManager.GetItemIconPath(m_item.GetItemId(), iconWing);
            lblWingName.text = DataManager.GetItemName(m_item.GetItemId());
        }
        else
        {
            // With no item, the icon and name are blanked; the rest still comes from the hero.
            iconWing.spriteName = string.Empty;
            lblWingName.text = string.Empty;
        }
        // A WingId of 0 means no wing: level and shield stay blank, btnActive gets true and
        // btnUpdate gets false.
        bool active = Hero.MyHero.WingId != 0;
        lblWingLevel.text = active ? Hero.MyHero.WingId.ToString() : string.Empty;
        // Shown as current/maximum, for example "40/100".
        lblShield.text = active ? string.Format("{0}/{1}", Hero.MyHero.CurShield, Hero.MyHero.Shield) : string.Empty;
        UnityHelper.SetBtn(btnActive, !active, string.Empty);
        UnityHelper.SetBtn(btnUpdate, active, string.Empty);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is inactive in the hierarchy are dropped.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.WING_QUERY)
        {
            Dirty(true);
        }
    }

    void OnClickActive()
    {
        Hero.MyHero.GameServerSession.m_CharacterHandler.SendWingActive();
    }

    void OnClickUpdate()
    {
        Hero.MyHero.GameServerSession.m_CharacterHandler.SendWingUpdate();
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
