/*
 * Renders the MapLevel that DungeonView puts in its grid: the name with its required level, one
 * toggle per difficulty, reward and boss-loot grids, and a boss model. OnReset loads the
 * difficulty list into m_mapDiffModeList. InitTog then styles each toggle as locked or open and
 * checks the highest open one, and ShowInfo fills in that difficulty. ShowInfo also sets
 * m_SelectDungeonId and bLock, which DungeonView reads back when inviting or challenging.
 * RefreshReward runs ShowInfo again for whichever toggle is checked.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;
using System;

public class InstanceItemSlot : UIItemSlot
{
    public UILabel lbl_dungeonName;
    public UIItemGrid m_grid_Reward;
    public UIItemGrid m_Creatrue_Reward;
    public UIToggle toggFirst;
    public UITexture bossModel;
    [HideInInspector]
    public GameObject bossGo;
    /// <summary>
    /// This is the id of the difficulty that ShowInfo last displayed, not the id of the MapLevel.
    /// </summary>
    [HideInInspector]
    public uint m_SelectDungeonId = 0;
    public MapLevel m_MapLevel;
    bool bLock;

    List<UIItemData> m_listReward = new List<UIItemData>();
    List<UIItemData> m_listCreatureReward = new List<UIItemData>();
    private List<UIItemData> m_mapDiffModeList = new List<UIItemData>();

    public bool IsLock()
    {
        return bLock;
    }

    protected override void OnReset()
    {
        base.OnReset();
        m_MapLevel = GetItemData<MapLevel>();
        if (m_MapLevel != null)
        {
            lbl_dungeonName.text = m_MapLevel.maplevelname + string.Format(DataManager.GetStringLangById(510000618), m_MapLevel.minrequiredlevel);

            DataManager.GetSubDungeonListById(m_MapLevel.mainlevelid, ref m_mapDiffModeList);
            int index = InitTog();
            ShowInfo(index);
        }
    }

    int InitTog()
    {
        UIToggle[] tog = toggFirst.gameObject.transform.parent.GetComponentsInChildren<UIToggle>();
        int needlessIndex = 0;
        for (int i = 0; i < tog.Length; i++)
        {
            // The difficulty list is indexed by toggle position, so it needs at least as many
            // entries as there are toggles under toggFirst's parent.
            MapInstanceAttr mapdata = (MapInstanceAttr)m_mapDiffModeList[i];
            // A difficulty is open once its prerequisite instance has been finished; the first
            // difficulty depends only on level. needlessIndex ends as the last open difficulty.
            // For example, open, open, locked gives 1, and all locked gives 0.
            bool bLock = !Hero.MyHero.m_mapFinishInstances.ContainsKey(mapdata.needfnishinstanceid);
            if (i == 0)
            {
                // 第一个难度 只检查等级
                bLock = Hero.MyHero.Level < m_MapLevel.minrequiredlevel;
            }
            if (!bLock)
            {
                needlessIndex = i;
            }
            UISprite[] sp = tog[i].GetComponentsInChildren<UISprite>();
            for (int k = 0; k < sp.Length; k++)
            {
                if (sp[k].gameObject.name == "Background (1)")
                {
                    // Locked toggles take the lock sprite from the main atlas. The second
                    // background shows a numbered difficulty sprite, so index 1 uses "mu_nandu2".
                    // Each sprite is then resized to its atlas size.
                    sp[k].atlas = bLock ? IconSet.Instance.GetMain() : IconSet.Instance.GetUI_Other();
                    sp[k].spriteName = bLock ? "guide_lock" : "mu_nandu";
                    UISpriteData sd = sp[k].GetAtlasSprite();
                    sp[k].SetDimensions(sd.width, sd.height);
                }
                else if(sp[k].gameObject.name == "Background (2)")
                {
                    sp[k].atlas = bLock ? IconSet.Instance.GetMain() : IconSet.Instance.GetUI_Other();
                    sp[k].spriteName = bLock ? "guide_lock" : "mu_nandu" + (i+1);
                    UISpriteData sd = sp[k].GetAtlasSprite();
                    sp[k].SetDimensions(sd.width, sd.height);
                }

            }
            
        }
        // Checks the chosen toggle and returns its index, so that OnReset shows that same
        // difficulty.
        tog[needlessIndex].value = true;
        return needlessIndex;
    }

    public void RefreshReward()
    {
        // The first checked toggle wins; if none is checked, difficulty 0 is shown.
        UIToggle[] tog = toggFirst.gameObject.transform.parent.GetComponentsInChildren<UIToggle>();
        int needlessIndex = 0;
        for (int i = 0; i < tog.Length; i++)
        {
            if (tog[i].value)
            {
                needlessIndex = i;
                break;
            }
        }
        ShowInfo(needlessIndex);
    }

    void ShowInfo(int diffIndex)
    {
        // Loads the boss model only when the difficulty's key creature has a prototype; otherwise
        // the previous model stays.
        MapInstanceAttr mapdata = (MapInstanceAttr)m_mapDiffModeList[diffIndex];
        CreaturePrototype cp;
        if(CreaturePrototype.mTemplateDir.TryGetValue(mapdata.keyCreatureId,out cp))
        {
            DrawBossModel(cp.ModelID);
        }

        m_SelectDungeonId = mapdata.id;
        m_listReward = DataManager.GetDungeonReward(m_SelectDungeonId, 1);
        m_grid_Reward.DataProvider = m_listReward;
        // The loot scroll is reset to its start before new data goes in, so a new list does not
        // open part-way scrolled.
        m_Creatrue_Reward.gameObject.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
        m_listCreatureReward = DataManager.GetMapBossLootById(m_SelectDungeonId);
        m_Creatrue_Reward.DataProvider = m_listCreatureReward;
        // Uses the same rule as InitTog and stores the result for IsLock. DungeonView uses that
        // result to refuse a challenge.
        bLock = !Hero.MyHero.m_mapFinishInstances.ContainsKey(mapdata.needfnishinstanceid);
        if (diffIndex == 0)
        {
            // 第一个难度 只检查等级
            bLock = Hero.MyHero.Level < m_MapLevel.minrequiredlevel;
        }
        // btnFight is shown in both cases; only its sprite changes, AnNiu_2 when locked and
        // AnNiu_1 when open.
        if (bLock)
        {
            UnityHelper.ShowOrHideBtn(DungeonView.Instance.btnFight, true, string.Empty, "AnNiu_2");
        }
        else
        {
            UnityHelper.ShowOrHideBtn(DungeonView.Instance.btnFight, true, string.Empty, "AnNiu_1");
        }
    }

    void RefreshMapDiff()
    {
    }

    void OnDisable()
    {
        // The model is destroyed whenever the slot is disabled, so it does not outlive the slot.
        if (bossGo != null)
        {
            DestroyImmediate(bossGo);
            bossGo = null;
        }
    }

    private void DrawBossModel(uint bossModelId)
    {
        // A model id of zero keeps the current model. Any other id first destroys the old model,
        // and the texture stays hidden until LoadFinished shows it again.
        if (bossModelId == 0)
        {
            return;
        }
        if (bossGo != null)
        {
            DestroyImmediate(bossGo);
            bossGo = null;
        }
        bossModel.gameObject.SetActive(false);
        string prefabName = ResourcePath.GetBundleDirById(bossModelId) + DataManager.GetResourceDBPath(bossModelId);
        bossGo = FormManager.DrawModel(this, bossModel, prefabName, LoadFinished);
        if (bossGo != null)
        {
            NGUITools.SetLayer(bossGo, LayerMask.NameToLayer("EffectLayer"));
            if (bossModel.gameObject.GetComponent<PanelWithMouse>() == null)
            {
                bossModel.gameObject.AddComponent<PanelWithMouse>();
            }
            // PanelWithMouse is added only once, and it targets the model's first child, so the
            // loaded model must have at least one child.
            bossModel.gameObject.GetComponent<PanelWithMouse>().target = bossGo.gameObject.transform.GetChild(0);

            Animation[] ani = bossGo.GetComponentsInChildren<Animation>();
            for (int i = 0; i < ani.Length; i++)
            {
                // Only the first Animation that has an "idle" clip plays it, and StopAll ends that
                // component's other clips.
                if (ani[i].GetClip("idle") != null)
                {
                    ani[i].Play("idle", PlayMode.StopAll);
                    break;
                }
            }
            // Places the model at y -10000, away from the rest of the scene.
            bossGo.transform.position = new Vector3(0f, -10000f, 0f);
        }
    }

    void LoadFinished(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        // A failed load leaves bossModel hidden.
        if (obj != null)
        {
            GameObject model = obj as GameObject;
            NGUITools.SetLayer(model, LayerMask.NameToLayer("EffectLayer"));
            bossModel.gameObject.SetActive(true);
        }
    }

}
