/*
 * UI list entry preset with the "system" icon name and a name fetched by string id.
 */
using ZalleVik;

public class SysItemData : UIItemData
{
    public SysItemData()
    {
        iconName = "system";
        name = DataManager.GetStringLangById(98314005);
    }

    public string iconName;
    public string name;
}
