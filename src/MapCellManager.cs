/*
 * Singleton that keeps the current map, the hero's cell and a show flag for each layer. Config
 * resets the cell and the flags for a new map.
 */
using System.Collections.Generic;

public class MapCellManager
{
    private static MapCellManager mInstance = new MapCellManager();
    public static MapCellManager Instance
    {
        get { return mInstance; }
    }

    public bool HasChangeCameraDir = false;

    private MapInfo m_MapInfo;
    private Dictionary<int, bool> m_LayerShow = new Dictionary<int, bool>();
    /// <summary>
    /// -1 means no cell is set; both Config and ClearHeroCell restore this value.
    /// </summary>
    private int m_HeroCell = -1;

    public void Config(MapInfo mapInfo)
    {
        m_MapInfo = mapInfo;
        m_HeroCell = -1;
        m_LayerShow.Clear();
    }

    public void ShowLayer(int layer, bool isShow)
    {
        m_LayerShow[layer] = isShow;
    }

    public void ClearHeroCell()
    {
        m_HeroCell = -1;
    }
}
