/*
 * World map form with two sub-views, the world map and the current area map, both hidden by OnOpen
 * until a button shows one. Region handlers check a MapInfo template's level range against each
 * team member and then the hero, and pass a map id to OnClickMap. OnClickMap stops team followers,
 * refuses travel on map types 2 and 3, auto-paths otherwise and closes the form. Dungeon handlers
 * pass a level-10 gate before pushing the dungeon form, and several regions only show a message.
 * Map-name events refresh the line label.
 */
using ZalleVik;
using System.Collections.Generic;
using UnityEngine;
// 世界地图表现
public class WorldMapView : Form 
{
    public UILabel title;
    public GameObject worldMapObj;
    public UIScrollView worldMapScoll;
    public GameObject areaMapObj;
    public GameObject btnAreaMap;
    public GameObject btnLingdi;
    public UILabel currThread;
    public UILabel[] mapLevel;

    /// <summary>
    /// Set only in Awake, so Instance is null until a WorldMapView has woken and then points at the
    /// last one that did.
    /// </summary>
    private static WorldMapView m_Instance = null;

    /// <summary>
    /// First UITexture under worldMapObj, found once in Awake; OnClickWorldMap loads the world
    /// texture bundle into it and OnClose unloads that bundle.
    /// </summary>
    private UITexture worldBg;
	
    public static WorldMapView Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_WORLDMAP;
    }

    // 刷新当前线路
    public void RefreshLineInfo()
    {
        // The line text comes from the AreaMapForm on areaMapObj; without that component the label
        // keeps its old text.
        AreaMapForm areaMapForm = areaMapObj.GetComponent<AreaMapForm>();
        if (null != areaMapForm)
        {
            currThread.text = areaMapForm.RefreshLineInfo();
        }
    }

    // 重新打开界面
    public override bool ReOpen()
    {
        // Reopening only refreshes the line label; the OnOpen setup of views and labels is not run
        // here.
        RefreshLineInfo();
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        m_Instance = this;

        worldBg = worldMapObj.GetComponentInChildren<UITexture>();
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        // Both sub-views start hidden, so neither map shows until OnClickAreaMap or
        // OnClickWorldMap runs.
        title.text = string.Empty;
        areaMapObj.SetActive(false);
        worldMapObj.SetActive(false);

        // mapLevel needs at least 11 labels or index 10 throws; each gets a fixed range followed
        // by the same localized text, e.g. "30-39" plus that text.
        mapLevel[0].text = string.Format("{0}{1}", "1-140", DataManager.GetStringLangById(98335096u));
        mapLevel[1].text = string.Format("{0}{1}", "100-120", DataManager.GetStringLangById(98335096u));
        mapLevel[2].text = string.Format("{0}{1}", "120-140", DataManager.GetStringLangById(98335096u));

        mapLevel[3].text = string.Format("{0}{1}", "22-90", DataManager.GetStringLangById(98335096u));
        mapLevel[4].text = string.Format("{0}{1}", "22-90", DataManager.GetStringLangById(98335096u));
        mapLevel[5].text = string.Format("{0}{1}", "91-100", DataManager.GetStringLangById(98335096u));
        mapLevel[6].text = string.Format("{0}{1}", "30-39", DataManager.GetStringLangById(98335096u));
        mapLevel[7].text = string.Format("{0}{1}", "40-49", DataManager.GetStringLangById(98335096u));
        mapLevel[8].text = string.Format("{0}{1}", "50-60", DataManager.GetStringLangById(98335096u));
        mapLevel[9].text = string.Format("{0}{1}", "61-90", DataManager.GetStringLangById(98335096u));
        mapLevel[10].text = string.Format("{0}{1}", "22-90", DataManager.GetStringLangById(98335096u));

        // On maps of type 10 the regional and territory buttons are hidden, so only the world view
        // can be reached from here; the form is kept, so on other maps they show again.
        if (btnAreaMap != null)
        {
            btnAreaMap.SetActive(Hero.MyHero.mapInfo.maptype != 10);
        }

        if (btnLingdi != null)
        {
            btnLingdi.SetActive(Hero.MyHero.mapInfo.maptype != 10);
        }
    }

    /// <summary>
    /// The body is empty and base.OnReset is not called, so resetting this form does nothing.
    /// </summary>
    protected override void OnReset()
    {

    }

    protected override void OnClose()
    {
        base.OnClose();

        // Same bundle path as the load in OnClickWorldMap, so the texture is released each time
        // the form closes.
        ResourceManager.Instance.UnLoadObjectBundle("Texture/mapbound/mu_shijie");
    }

    // 关闭窗口
    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_WORLDMAP);
    }

    // 点击地图
    void OnClickMap(uint id)
    {

        // A hero following a team leader gets a message and the form stays open; every other path
        // reaches OnClickClose below.
        if (Hero.MyHero.m_Team != null)
        {
            if (Hero.MyHero.IsFollowLeader)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306002u), true);
                return;
            }
        }

        uint point = id;
        if (Hero.MyHero.mapInfo != null)
        {
			// Map types 2 and 3 refuse auto-pathing with a message; when mapInfo is null nothing
			// is tried, and the form closes either way.
			if (Hero.MyHero.mapInfo.maptype != 2 && Hero.MyHero.mapInfo.maptype != 3)
			{
	            Hero.MyHero.AutoWayToNpc(point);
			}
			else
			{
				 HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000341u), true);
			}
        }
        OnClickClose();

    }

    // 人界皇城
    void OnClickCity()
    {
        // The city goes straight to OnClickMap, skipping the level checks the other regions make.
        uint citymapid = 1024;
        OnClickMap(citymapid);
    }

    // 星光平原
    void OnClickXingGuang()
    {
        MapInfo mapinfo;
        // If template 2 is missing the click does nothing and the form stays open.
        if (MapInfo.mTemplateList.TryGetValue(2, out mapinfo))
        {
            int lowestlevel = mapinfo.min_level;
            int highestlevel = mapinfo.max_level;
            if(Hero.MyHero.m_Team!=null)
            {
                // Every team member is checked before the hero; the first one below min_level or
                // above max_level stops the click.
                foreach(KeyValuePair<ulong,Character_Info> kvp in Hero.MyHero.m_Team.m_members)
                {
                    if(lowestlevel>kvp.Value.lastLevel)
                    {
                        // 400000622 is the message for a member below the range and 400000623 for
                        // one above it, each formatted with that member's name.
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622u), kvp.Value.name), true);
                        return;
                    }
                    if (kvp.Value.lastLevel > highestlevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623u), kvp.Value.name), true);
                        return;
                    }
                }
            }
            // Both bounds are inclusive: with min 20 and max 40, levels 20 and 40 pass while 19
            // gets 98337011, which names no one.
            if(lowestlevel<=Hero.MyHero.Level && Hero.MyHero.Level<=highestlevel)
            {
                // 2048 is 2 × 1024; each region handler below pairs its template key with key ×
                // 1024 in the same way.
                uint mapid = 2048;
                OnClickMap(mapid);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011u), true);
                return;
            }

        }
           
    }

    // 艾浩雾森
    void OnClickAiHao()
    {
        // Same checks and messages as OnClickXingGuang, with template 3 and map id 3072.
        MapInfo mapinfo;
        if (MapInfo.mTemplateList.TryGetValue(3, out mapinfo))
        {
            int lowestlevel = mapinfo.min_level;
            int highestlevel = mapinfo.max_level;
            if (Hero.MyHero.m_Team != null)
            {
                foreach (KeyValuePair<ulong, Character_Info> kvp in Hero.MyHero.m_Team.m_members)
                {
                    if (lowestlevel > kvp.Value.lastLevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622u), kvp.Value.name), true);
                        return;
                    }
                    if (kvp.Value.lastLevel > highestlevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623u), kvp.Value.name), true);
                        return;
                    }
                }
            }
            if (lowestlevel <= Hero.MyHero.Level && Hero.MyHero.Level <= highestlevel)
            {
                uint mapid = 3072;
                OnClickMap(mapid);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011u), true);
                return;
            }

        }
    }
    //玫瑰平原
    void OnClickMuGuang()
    {
        // Same checks with template 21 and map id 21504.
        MapInfo mapinfo;
        if (MapInfo.mTemplateList.TryGetValue(21, out mapinfo))
        {
            int lowestlevel = mapinfo.min_level;
            int highestlevel = mapinfo.max_level;
            if (Hero.MyHero.m_Team != null)
            {
                foreach (KeyValuePair<ulong, Character_Info> kvp in Hero.MyHero.m_Team.m_members)
                {
                    if (lowestlevel > kvp.Value.lastLevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622u), kvp.Value.name), true);
                        return;
                    }
                    if (kvp.Value.lastLevel > highestlevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623u), kvp.Value.name), true);
                        return;
                    }
                }
            }
            if (lowestlevel <= Hero.MyHero.Level && Hero.MyHero.Level <= highestlevel)
            {
                uint mapid = 21504;
                OnClickMap(mapid);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011u), true);
                return;
            }

        }     
    }
    //冰封雪原
    void OnClickBingFeng()
    {
        // This region and the next two only show the same message and never travel or close the
        // form.
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100207u), true);
    }
    //龙骨荒漠
    void OnClickLongGu()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100207u), true);

    }
    // 奥里维雅
    void OnClickAoLiWeiYa()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100207u), true);
    }
    //遗奇之船
    void OnClickYiQiZhiChuan()
    {
        // Same checks with template 201 and map id 205824.
        MapInfo mapinfo;
        if (MapInfo.mTemplateList.TryGetValue(201, out mapinfo))
        {
            int lowestlevel = mapinfo.min_level;
            int highestlevel = mapinfo.max_level;
            if (Hero.MyHero.m_Team != null)
            {
                foreach (KeyValuePair<ulong, Character_Info> kvp in Hero.MyHero.m_Team.m_members)
                {
                    if (lowestlevel > kvp.Value.lastLevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622u), kvp.Value.name), true);
                        return;
                    }
                    if (kvp.Value.lastLevel > highestlevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623u), kvp.Value.name), true);
                        return;
                    }
                }
            }
            if (lowestlevel <= Hero.MyHero.Level && Hero.MyHero.Level <= highestlevel)
            {
                uint mapid = 205824;
                OnClickMap(mapid);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011u), true);
                return;
            }

        }   
    }
    // 黑暗地宫
    void OnClickHeiAnDiGong()
    {
        // Same checks with template 202 and map id 206848.
        MapInfo mapinfo;
        if (MapInfo.mTemplateList.TryGetValue(202, out mapinfo))
        {
            int lowestlevel = mapinfo.min_level;
            int highestlevel = mapinfo.max_level;
            if (Hero.MyHero.m_Team != null)
            {
                foreach (KeyValuePair<ulong, Character_Info> kvp in Hero.MyHero.m_Team.m_members)
                {
                    if (lowestlevel > kvp.Value.lastLevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622u), kvp.Value.name), true);
                        return;
                    }
                    if (kvp.Value.lastLevel > highestlevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623u), kvp.Value.name), true);
                        return;
                    }
                }
            }
            if (lowestlevel <= Hero.MyHero.Level && Hero.MyHero.Level <= highestlevel)
            {
                uint mapid = 206848;
                OnClickMap(mapid);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011u), true);
                return;
            }

        } 
    }
    //纹艺超学
    void OnClickWenYiChaoXue()
    {
        // Same checks with template 203 and map id 207872.
        MapInfo mapinfo;
        if (MapInfo.mTemplateList.TryGetValue(203, out mapinfo))
        {
            int lowestlevel = mapinfo.min_level;
            int highestlevel = mapinfo.max_level;
            if (Hero.MyHero.m_Team != null)
            {
                foreach (KeyValuePair<ulong, Character_Info> kvp in Hero.MyHero.m_Team.m_members)
                {
                    if (lowestlevel > kvp.Value.lastLevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622u), kvp.Value.name), true);
                        return;
                    }
                    if (kvp.Value.lastLevel > highestlevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623u), kvp.Value.name), true);
                        return;
                    }
                }
            }
            if (lowestlevel <= Hero.MyHero.Level && Hero.MyHero.Level <= highestlevel)
            {
                uint mapid = 207872;
                OnClickMap(mapid);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011u), true);
                return;
            }

        }  
    }
    //恩魔剑坛
    void OnClickEMoJiTan()
    {
        // Same checks with template 204 and map id 208896.
        MapInfo mapinfo;
        if (MapInfo.mTemplateList.TryGetValue(204, out mapinfo))
        {
            int lowestlevel = mapinfo.min_level;
            int highestlevel = mapinfo.max_level;
            if (Hero.MyHero.m_Team != null)
            {
                foreach (KeyValuePair<ulong, Character_Info> kvp in Hero.MyHero.m_Team.m_members)
                {
                    if (lowestlevel > kvp.Value.lastLevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622u), kvp.Value.name), true);
                        return;
                    }
                    if (kvp.Value.lastLevel > highestlevel)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623u), kvp.Value.name), true);
                        return;
                    }
                }
            }
            if (lowestlevel <= Hero.MyHero.Level && Hero.MyHero.Level <= highestlevel)
            {
                uint mapid = 208896;
                OnClickMap(mapid);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011u), true);
                return;
            }

        }
    }

    // 本区地图
    public void OnClickAreaMap()
    {
        // Swaps to the area view under the current map's name, then refreshes the line label from
        // it.
        title.text = Hero.MyHero.mapName;
        areaMapObj.SetActive(true);
        worldMapObj.SetActive(false);
        RefreshLineInfo();
    }

    // 本区凌地地图
    public void OnClickLingDiMap()
    {
        // Opens the territory fight form through MainUILayer.PushFormOne.
        GangTerritoryFightForm pOpen = ZalleVik.MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_GANG_TERRITORY_FIGHT) as GangTerritoryFightForm;
    }

    // 世界地图
    public void OnClickWorldMap()
    {
        title.text = DataManager.GetStringLangById(520000466u);
        areaMapObj.SetActive(false);
        worldMapObj.SetActive(true);

        // The world texture bundle is requested each time this view is shown and released only in
        // OnClose; no callback runs after it loads.
        if (worldBg != null)
        {
            // The handler ties the load to this form's GameObject and to worldBg as the target
            // texture.
            LoadFinishedUITexture loadFinishedHandler = new LoadFinishedUITexture();
            loadFinishedHandler._holder = base.gameObject;
            loadFinishedHandler._uiTexture = worldBg;
            loadFinishedHandler._callBack = null;
            ResourceManager.Instance.LoadObjectBundle("Texture/mapbound/mu_shijie", loadFinishedHandler);
        }

        // The scroll position starts over each time the world view is shown.
        worldMapScoll.ResetPosition();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form is inactive, so the line label is refreshed only while
        // it can be seen.
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        if (args.Type == MPETypes.REFRESH_MAP_NAME)
        {
            RefreshLineInfo();
        }
    }

    //北聚陆州
    void OnClickBeiJuLuZhou()
    {
        // Both continent handlers show the eWaitingDel common name and do nothing else.
        HintUILayer.Instance.PopMsgBox(DataManager.GetCommonName(CommonName.eWaitingDel));
    }

    //南瞻部洲
    void OnClickNanZhan()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetCommonName(CommonName.eWaitingDel));
    }

    //副本
    void OnClickInstanceMap()
    {
        // Closes only this form; no dungeon form is pushed from here.
        Form.SafeClose(this);
    }

    private void PushFormDungeon(uint index)
    {
        // Below level 10 the hero gets eOpenLimit1 with 10 filled in; at 10 or above the dungeon
        // form is pushed.
        if (Hero.MyHero.GetLevel() < 10)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetCommomState(StateName.eOpenLimit1), 10));
            return;
        }

        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_JIHAD);
    }

    //比波滩
    void OnClickBibotan()
    {
        // Each dungeon handler from here on goes through PushFormDungeon, so all share its
        // level-10 gate.
        PushFormDungeon(2);
    }

    //哈玛滩
    void OnClickHamatan()
    {
        PushFormDungeon(1);
    }

    //黑风洞
    void OnClickHeifengdong()
    {
        PushFormDungeon(6);
    }

    //火云洞
    void OnClickHuoyundong()
    {
        PushFormDungeon(10);
    }

    //剑冢
    void OnClickJianzhong()
    {
        PushFormDungeon(8);
    }

    //锁妖塔
    void OnClickSuoyaota()
    {
        PushFormDungeon(4);
    }

    //通天舰排
    void OnClickTongtianjianpai() 
    {
        PushFormDungeon(7);
    }

    //云梦泽
    void OnClickYunmengze()
    {
        PushFormDungeon(9);
    }

    //破天阁
    void OnClickZhaoge()
    {
        PushFormDungeon(3);
    }

    //诛仙剑阵
    void OnClickZhuxianjianzhen()
    {
        PushFormDungeon(5);
    }
}
