// The hero's model on a mount, shown in the mount form.
public class CharacterOnMountModel : CharacterModel
{
    public void DrawPlayerModel(uint mountResId)
    {
        if (m_FashionComponet == null)
        {
            Open();
        }
        m_FashionComponet.SetMount(mountResId, null);
    }
}
