using ZalleVik;

// One mount or pet the player owns (or, for the mount list, one it could own), as the server sends it.
public class MountStruct : UIItemData
{
    public uint m_nGuid;
    public uint m_nMountId;
    public bool m_bEquipped;
    public uint m_nTili;
    public uint m_nQuality;
    public uint m_nExp;
    public uint m_nLevel;
    public uint m_nSpeed;
    public uint m_nAddhp;
    public uint m_nTalent;
    public uint isMount;
    public uint m_nPetSpell;
    public uint[] m_nPetSpells = new uint[0];
    public uint m_nLock;
    public uint isMainSpell;
    public uint[] m_nAttId = new uint[5];
    public uint[] m_nAttValue = new uint[5];
    public uint[] m_nAttValueNext = new uint[5];
    public uint[] m_nAttValueMin = new uint[5];
    public uint[] m_nAttValueMax = new uint[5];
    public uint[] m_nAttWashValue = new uint[5];

    // Client-side state of the mount list.
    public uint fight;
    public bool bHave;
    public bool isUse;
    public bool isRed;
    public uint m_eggId;
}
