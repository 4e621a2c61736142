using ZalleVik;

// The escort cart shown in the escort view.
public class BiaoJuItemData : UIItemData
{
    public uint m_biaoJuId;
}
