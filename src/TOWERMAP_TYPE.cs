// Map sub types as the map table gives them, numbered from 1.
public enum TOWERMAP_TYPE
{
    TOWERMAP_TYPE_TALOU_NORMAL = 1,
}
