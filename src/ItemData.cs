using ZalleVik;

// One buff on a unit as the buff list shows it: name, description, icon and time left.
public class ItemData : UIItemData
{
    public int bf_name;
    public int bf_des;
    public int effectIcon;
    public int effectIconType;
    public int maxDuriation;
    public int deltaTime;
}
