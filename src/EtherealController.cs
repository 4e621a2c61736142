// A summoned, untouchable object (a caster's ethereal image); its creator is the locatable's
// m_createrGuid.
public class EtherealController : LocatableController
{
    public override bool CanBeTarget(uint protoId)
    {
        return false;
    }
}
