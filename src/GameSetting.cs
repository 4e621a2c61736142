/*
 * Holds the player's account, display, audio, social-filter, chat and UI preferences in one shared
 * instance and stores them as a JSON object in GameSetting.ini under ResourcePath.GetLocalPath().
 * Load reads every key back into the fields and applies picture quality and resolution at once.
 * Save first copies login data from Hero.MyHero and then rewrites every field. A quality change
 * made through MyPictureQuality only records the choice and asks for confirmation; confirming
 * opens the loading form, and EnableSetQuality later pushes the stored level into
 * _RealPictureSetting. _RealPictureSetting and HighScreen are the only members that change Unity
 * quality, shader and screen state.
 */
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using ZalleVik;
using UnityEngine;

//所有游戏设置、用户设置、系统设置存储在这里
public class GameSetting
{
    /// <summary>
    /// Created when the type is first used, so rawWidth and rawHight hold the screen size at that
    /// moment; Instance always returns this object.
    /// </summary>
    private static GameSetting mInstance = new GameSetting();
    public static GameSetting Instance
    {
        get
        {
            return mInstance;
        }
    }

    /// <summary>
    /// Screen size read in the constructor and never written again, so switching back to high
    /// resolution always restores the size seen at creation, not the current one.
    /// </summary>
    private int rawHight;
    private int rawWidth;
    public string m_userName = string.Empty;
    public string m_password = string.Empty;
    public uint m_SelectChar = 0;

    public enum PictureQuality
    {
        Cinematic = 0,
        High,
        Medium,
        Low,
        Count
    };
    /// <summary>
    /// Starts at Count, which matches no real level, so the first _RealPictureSetting call with a
    /// level from 0 to 3 is never skipped by its equality check.
    /// </summary>
    private int m_pictureQuality = (int) PictureQuality.Count;
    /// <summary>
    /// Level chosen through MyPictureQuality while the confirmation is pending; only
    /// EnableSetQuality applies it.
    /// </summary>
    private int m_tempPictureQuality;
    public float m_volumeSoundEffect = 1.0f;
    public float m_volumeMusic = 1.0f;
    public bool m_useNormalPotion = true;
    public bool m_useSpecialPotion = false;
    public bool m_refuseTeamInvite = false;
    public bool m_refuseFriendInvite = false;
    public bool m_refuseGangInvite = false;
    public bool m_refuseTrade = false;
    public bool m_refuseCompare = false;
    public bool m_blockdisplaynotsamegang = false;
    public bool m_blockdisplaynotfriend = false;
    public bool m_blockdisplaystranger = false;
    public bool m_blockdisplaynotselfeffect = false;
    public bool m_bCheckMemLowPhone = true;
    public bool m_SellAutoSelectWhiteEquip = true;
    public bool m_SellAutoSelectGreenEquip = false;
    /// <summary>
    /// Backing field for HighScreen; it is stored inverted under the lowResulation key.
    /// </summary>
    private bool m_highResulation = true;
    public int m_displayplayercount = 20;
    /// <summary>
    /// Seven chat-channel flags; Save and Load map indices 0 to 6 to the keys miniChatWorldSet
    /// through miniChatNotice, in that order.
    /// </summary>
    public bool[] m_miniChatCulling=new bool[7]
    {false,false,false,false,false,false,false};
    /// <summary>
    /// heroCount and heroCountSecret are set only by Load; Save writes the list counts instead.
    /// </summary>
    public uint heroCount = 0;
    public List<string> heroNames = new List<string>();
    public List<uint> sysTimes = new List<uint>();
    public uint heroCountSecret = 0;
    public List<string> heroNamesSecret = new List<string>();
    public List<uint> sysTimesSecret = new List<uint>();
    /// <summary>
    /// Nine flags saved under the keys dailyOpens[0] to dailyOpens[8]; when Load fails, including
    /// on a first run with no file, all nine become true.
    /// </summary>
    public bool[] dailyOpens = new bool[9];
    public string m_CurrentLanguage = "zh_cn";
    public bool m_showOtherPlayer = true;
    public bool m_showOtherPlayerEffect = true;

    public bool isSetsq = false; // 去块设置
    public bool m_DebugDownMode = false;
    public int  m_subQuestId = 0;
    public bool isAgree = false;

    public GameSetting()
    {
        rawHight = Screen.height;
        rawWidth = Screen.width;
    }

    //拍卖搜索页面，搜索历史查询
    public LinkedList<int> m_auctionSearchHistory = new LinkedList<int>(); 
    /// <summary>
    /// Keeps recent auction item IDs with the newest last, no duplicates and at most 15 entries,
    /// then saves. Example: with 15 entries and an ID already present, that node is removed first,
    /// the count drops to 14, nothing is evicted and the ID moves to the end; with a new ID the
    /// oldest (first) entry is dropped instead.
    /// </summary>
    public void SaveAuctionSearchHistory(uint itemId)
    {
        LinkedListNode<int> node = m_auctionSearchHistory.Find((int)itemId);
        if (node != null)
        {
            m_auctionSearchHistory.Remove(node);
        }
        if (m_auctionSearchHistory.Count >= 15)
        {
            m_auctionSearchHistory.RemoveFirst();
        }
        m_auctionSearchHistory.AddLast((int)itemId);
        // Rewrites the whole settings file, not just the history.
        Save();
    }
    // 设置
    public bool m_isEvaluate = false;

    /// <summary>
    /// Serialises every setting into one JSON object. Load reads by the same key names, so renaming
    /// a key on one side only leaves Load reading a key that was never written.
    /// </summary>
    public void Save()
    {
        //将login传来的密码，保存到配置页面
        m_password   = Hero.MyHero.password;
        // The account fields are overwritten from Hero.MyHero on every save, so values assigned
        // directly to m_userName or m_SelectChar before Save are replaced.
        m_userName   = Hero.MyHero.username;
        m_SelectChar = Hero.MyHero.selectGUID;


        // The folder is created first because opening a FileStream does not create missing
        // directories.
        if (!Directory.Exists(ResourcePath.GetLocalPath()))
        {
            Directory.CreateDirectory(ResourcePath.GetLocalPath());
        }
        FileStream fs = new FileStream(ResourcePath.GetLocalPath() + "GameSetting.ini", FileMode.OpenOrCreate);
        if (fs != null)
        {
            JSONClass jc = new JSONClass();

            jc["userName"] = new JSONData(m_userName);
            jc["password"] = new JSONData(m_password);
            // uint values are stored as JSON ints and cast back to uint in Load.
            jc["selectChar"] = new JSONData((int)m_SelectChar);
            jc["pictureQuality"] = new JSONData(m_pictureQuality);
            jc["volumeSoundEffect"] = new JSONData(m_volumeSoundEffect);
            jc["volumeMusic"] = new JSONData(m_volumeMusic);
            jc["useNormalPotion"] = new JSONData(m_useNormalPotion);
            jc["useSpecialPotion"] = new JSONData(m_useSpecialPotion);
            jc["refuseTeamInvite"] = new JSONData(m_refuseTeamInvite);
            jc["refuseGangInvite"] = new JSONData(m_refuseGangInvite);
            // Stored inverted: high resolution is written as lowResulation false, and Load negates
            // it back.
            jc["lowResulation"] = new JSONData(!m_highResulation);
            jc["efuseTrade"] = new JSONData(m_refuseTrade);
            jc["refuseCompare"] = new JSONData(m_refuseCompare);
            jc["showOtherPlayer"] = new JSONData(m_showOtherPlayer);
            jc["refuseFriendInvite"] = new JSONData(m_refuseFriendInvite);
            jc["blockdisplaynotsamegang"] = new JSONData(m_blockdisplaynotsamegang);
            jc["blockdisplaynotfriend"] = new JSONData(m_blockdisplaynotfriend);
            jc["blockdisplaystranger"] = new JSONData(m_blockdisplaystranger);
            jc["blockdisplaynotselfeffect"] = new JSONData(m_blockdisplaynotselfeffect);
            jc["displayplayercount"] = new JSONData(m_displayplayercount);
            jc["checkMemLowPhone"] = new JSONData(m_bCheckMemLowPhone);
            jc["sellAutoSelectWhiteEquip"] = new JSONData(m_SellAutoSelectWhiteEquip);
            jc["sellAutoSelectGreenEquip"] = new JSONData(m_SellAutoSelectGreenEquip);
            jc["showOtherPlayerEffect"] = new JSONData(m_showOtherPlayerEffect);
            jc["debugDownMode"] = new JSONData(m_DebugDownMode);
            jc["currentLanguage"] = new JSONData(m_CurrentLanguage);
            jc["subquest"] = new JSONData(m_subQuestId);
            jc["miniChatWorldSet"] = new JSONData(m_miniChatCulling[0]);
            jc["miniChatSystemSet"] = new JSONData(m_miniChatCulling[1]);
            jc["miniChatGangSet"] = new JSONData(m_miniChatCulling[2]);
            jc["miniChatTeamSet"] = new JSONData(m_miniChatCulling[3]);
            jc["miniChatWisperSet"] = new JSONData(m_miniChatCulling[4]);
            jc["miniChatRecruit"] = new JSONData(m_miniChatCulling[5]);
            jc["miniChatNotice"] = new JSONData(m_miniChatCulling[6]);
            jc["isSetsq"] = new JSONData(isSetsq);
            jc["dailyOpens[0]"] = new JSONData(dailyOpens[0]);
            jc["dailyOpens[1]"] = new JSONData(dailyOpens[1]);
            jc["dailyOpens[2]"] = new JSONData(dailyOpens[2]);
            jc["dailyOpens[3]"] = new JSONData(dailyOpens[3]);
            jc["dailyOpens[4]"] = new JSONData(dailyOpens[4]);
            jc["dailyOpens[5]"] = new JSONData(dailyOpens[5]);
            jc["dailyOpens[6]"] = new JSONData(dailyOpens[6]);
            jc["dailyOpens[7]"] = new JSONData(dailyOpens[7]);
            jc["dailyOpens[8]"] = new JSONData(dailyOpens[8]);
            jc["isAgree"] = new JSONData(isAgree);

            //用户登录的角色名列表
            jc["heroCount"] = new JSONData(heroNames.Count);
            // Names and times are written using their own counts, but Load reads both using
            // heroCount, so the two lists are expected to have the same length.
            for (int i = 0; i < heroNames.Count; ++i) {
                jc["heroName_" + i] = new JSONData(heroNames[i]);
            }
            for (int i = 0; i < sysTimes.Count; ++i) {
                jc["sysTime_" + i] = new JSONData((int)sysTimes[i]);
            }


            jc["heroCountSecret"] = new JSONData(heroNamesSecret.Count);
            for (int i = 0; i < heroNamesSecret.Count; ++i)
            {
                jc["heroNamesSecret_" + i] = new JSONData(heroNamesSecret[i]);
            }
            for (int i = 0; i < sysTimesSecret.Count; ++i)
            {
                jc["sysTimesSecret_" + i] = new JSONData((int)sysTimesSecret[i]);
            }

            //拍卖搜索页面，搜索历史查询
            int j = 0;
            foreach (int itemId in m_auctionSearchHistory) {
                jc["auctionSearchHistory_" + j] = new JSONData(itemId);
                ++j;
            }
            jc["auctionSearchHistoryNum"] = new JSONData(j);

            jc["isEvaluate"] = new JSONData(m_isEvaluate);
            jc.SaveToStream(fs);
        }
        else
        {
            MyPictureQuality = (byte)PictureQuality.Medium;
        }
        fs.Flush();
        fs.Close();
    }

    /// <summary>
    /// Restores every setting from GameSetting.ini. Any exception jumps to the catch block,
    /// including a missing file, since FileMode.Open does not create one. That block turns on all
    /// daily flags, applies High quality and high resolution, and leaves the other fields at their
    /// current values.
    /// </summary>
    public void Load()
    {
        try
        {
            if (!Directory.Exists(ResourcePath.GetLocalPath()))
            {
                Directory.CreateDirectory(ResourcePath.GetLocalPath());
            }
            FileStream fs = new FileStream(ResourcePath.GetLocalPath() + "GameSetting.ini", FileMode.Open);
            if (fs != null)
            {
                JSONClass jc = new JSONClass();
                // The root is cast to JSONClass, so a file whose root is not an object throws and
                // falls back to the defaults in the catch block.
                jc = (JSONClass)JSONNode.LoadFromStream(fs);
                m_userName = jc["userName"].Value;
                m_password = jc["password"].Value;
                m_SelectChar = (uint)jc["selectChar"].AsInt;
                int pic = jc["pictureQuality"].AsInt;
                // Applied directly, without the confirmation prompt of MyPictureQuality, so the
                // saved level takes effect during loading.
                _RealPictureSetting((byte)pic);
                m_volumeSoundEffect = jc["volumeSoundEffect"].AsFloat;
                m_volumeMusic = jc["volumeMusic"].AsFloat;
                m_useNormalPotion = jc["useNormalPotion"].AsBool;
                m_useSpecialPotion = jc["useSpecialPotion"].AsBool;
                m_refuseTeamInvite = jc["refuseTeamInvite"].AsBool;
                // Set through the property so the screen resolution changes if the saved value
                // differs from the current one.
                HighScreen = !jc["lowResulation"].AsBool;
                m_refuseGangInvite = jc["refuseGangInvite"].AsBool;
                m_refuseTrade = jc["efuseTrade"].AsBool;
                m_refuseCompare = jc["refuseCompare"].AsBool;
                m_showOtherPlayer = jc["showOtherPlayer"].AsBool;
                m_refuseFriendInvite = jc["refuseFriendInvite"].AsBool;
                m_blockdisplaynotsamegang = jc["blockdisplaynotsamegang"].AsBool;
                m_blockdisplaynotfriend = jc["blockdisplaynotfriend"].AsBool;
                m_blockdisplaystranger = jc["blockdisplaystranger"].AsBool;
                m_blockdisplaynotselfeffect = jc["blockdisplaynotselfeffect"].AsBool;
                m_displayplayercount = jc["displayplayercount"].AsInt;
                m_bCheckMemLowPhone = jc["checkMemLowPhone"].AsBool;
                m_SellAutoSelectWhiteEquip = jc["sellAutoSelectWhiteEquip"].AsBool;
                m_SellAutoSelectGreenEquip = jc["sellAutoSelectGreenEquip"].AsBool;
                m_showOtherPlayerEffect = jc["showOtherPlayerEffect"].AsBool;
                m_DebugDownMode = jc["debugDownMode"].AsBool;
                m_CurrentLanguage = jc["currentLanguage"].Value;
                m_subQuestId = jc["subquest"].AsInt;
                m_miniChatCulling[0] = jc["miniChatWorldSet"].AsBool;
                m_miniChatCulling[1] = jc["miniChatSystemSet"].AsBool;
                m_miniChatCulling[2] = jc["miniChatGangSet"].AsBool;
                m_miniChatCulling[3] = jc["miniChatTeamSet"].AsBool;
                m_miniChatCulling[4] = jc["miniChatWisperSet"].AsBool;
                m_miniChatCulling[5] = jc["miniChatRecruit"].AsBool;
                m_miniChatCulling[6] = jc["miniChatNotice"].AsBool;
                isSetsq = jc["isSetsq"].AsBool;
                dailyOpens[0] = jc["dailyOpens[0]"].AsBool;
                dailyOpens[1] = jc["dailyOpens[1]"].AsBool;
                dailyOpens[2] = jc["dailyOpens[2]"].AsBool;
                dailyOpens[3] = jc["dailyOpens[3]"].AsBool;
                dailyOpens[4] = jc["dailyOpens[4]"].AsBool;
                dailyOpens[5] = jc["dailyOpens[5]"].AsBool;
                dailyOpens[6] = jc["dailyOpens[6]"].AsBool;
                dailyOpens[7] = jc["dailyOpens[7]"].AsBool;
                dailyOpens[8] = jc["dailyOpens[8]"].AsBool;
                isAgree = jc["isAgree"].AsBool;

                // Both hero lists are cleared and rebuilt with exactly heroCount entries each,
                // indexed from 0.
                heroCount = (uint)jc["heroCount"].AsInt;
                heroNames.Clear();
                for (int i = 0; i < heroCount; ++i)
                {
                    heroNames.Add(jc["heroName_" + i].Value);
                }
                sysTimes.Clear();
                for (int i = 0; i < heroCount; ++i)
                {
                    sysTimes.Add((uint)jc["sysTime_" + i].AsInt);
                }

                heroCountSecret = (uint)jc["heroCountSecret"].AsInt;
                heroNamesSecret.Clear();
                for (int i = 0; i < heroCountSecret; ++i)
                {
                    heroNamesSecret.Add(jc["heroNamesSecret_" + i].Value);
                }
                sysTimesSecret.Clear();
                for (int i = 0; i < heroCountSecret; ++i)
                {
                    sysTimesSecret.Add((uint)jc["sysTimesSecret_" + i].AsInt);
                }

                //拍卖搜索页面，搜索历史查询
                m_auctionSearchHistory.Clear();
                // Reads exactly auctionSearchHistoryNum entries in saved order, so the newest is
                // again last; the 15-entry limit applies only in SaveAuctionSearchHistory.
                int count = jc["auctionSearchHistoryNum"].AsInt;
                for (int i = 0; i < count; i++) {
                    m_auctionSearchHistory.AddLast(jc["auctionSearchHistory_" + i].AsInt);
                }

                m_isEvaluate = jc["isEvaluate"].AsBool;

            }
            else
            {
                InitPictureQuality();
                HighScreen = true;
            }
            fs.Close();
        }
        catch (System.Exception)
        {
            // Defaults used when the file is missing or cannot be parsed.
            dailyOpens[0] = true;
            dailyOpens[1] = true;
            dailyOpens[2] = true;
            dailyOpens[3] = true;
            dailyOpens[4] = true;
            dailyOpens[5] = true;
            dailyOpens[6] = true;
            dailyOpens[7] = true;
            dailyOpens[8] = true;
            InitPictureQuality();
            // HighScreen is true by default, so on a first run its setter returns early and leaves
            // the resolution alone, unless the try block had already set it to false.
            HighScreen = true;
        }
    }

    /// <summary>
    /// Applies High directly; unlike MyPictureQuality, there is no OpenGL ES 3 check and no prompt.
    /// </summary>
    public void InitPictureQuality()
    {
        _RealPictureSetting((byte)PictureQuality.High);
    }

    /// <summary>
    /// Switching to low sets a full-screen resolution of 85% of the startup size, rounded down; for
    /// example, 1920x1080 becomes 1632x918. Setting the current value again does nothing.
    /// </summary>
    public bool HighScreen
    {
        get { return m_highResulation; }
        set
        {
            if (m_highResulation == value) return;
            m_highResulation = value;
            if (!m_highResulation)
            {
                int width = Mathf.FloorToInt(rawWidth*0.85f);
                int height = Mathf.FloorToInt(rawHight * 0.85f);
                Screen.SetResolution(width, height, true);
            }
            else
                Screen.SetResolution(rawWidth, rawHight, true);
        }
    }

    /// <summary>
    /// The getter returns the applied level; the setter only stages a new level and opens a
    /// confirmation box.
    /// </summary>
    public byte MyPictureQuality
    {
        get {
            return (byte) m_pictureQuality;
        }
        set {
            // On devices without OpenGL ES 3 every request becomes Low, so if Low is already
            // applied the setter returns without a prompt.
            if (!AppGame.Instance.IsSupportOpenglES3)
            {
                value = (byte) PictureQuality.Low;   // 不支持OpenglES3，设置为最低画质
            }
            if (value == m_pictureQuality) return;
            // Kept until EnableSetQuality runs; cancelling leaves it staged but not applied.
            m_tempPictureQuality = value;
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98335005), DataManager.GetCommandName(CommandName.eOK), OnClickOK, DataManager.GetCommandName(CommandName.eCancel), OnClickCancel);
        }
    }

    /// <summary>
    /// Cancel only shows the top main UI form again; the applied quality stays as it was.
    /// </summary>
    void OnClickCancel(MessageBox messageBox)
    {
        var form = MainUILayer.Instance.TopForm();
        form.ShowForm(true);
    }

    /// <summary>
    /// OK closes the hint layer and starts a loading pass. If a loading form is already the topmost
    /// one, it is reused instead of a second one being pushed.
    /// </summary>
    void OnClickOK(MessageBox messageBox)
    {
        HintUILayer.Instance.Close();

        LoadingForm form;
        if (!HintUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_LOADING))
        {
            form = HintUILayer.Instance.PushForm(FormType.FORM_TYPE_LOADING) as LoadingForm; // 显示loading界面
        }
        else
        {
            form = HintUILayer.Instance.GetFormFromStack(FormType.FORM_TYPE_LOADING) as LoadingForm;
        }
        form.BeginLoad(true);
    }

    /// <summary>
    /// Applies the level staged by MyPictureQuality; the equality check in _RealPictureSetting
    /// makes a repeated call do nothing.
    /// </summary>
    public void EnableSetQuality()
    {
        _RealPictureSetting((byte)m_tempPictureQuality);
    }

    /// <summary>
    /// Maps a level to Unity settings. It records pic, enables exactly one of the four quality
    /// shader keywords, and sets the quality level, shader LOD, shadows, the camera's consort
    /// option and MirroWater rendering. Values outside 0 to 3 are stored but match no case, so
    /// nothing else changes.
    /// </summary>
    private void _RealPictureSetting(byte pic)
    {
        if (m_pictureQuality == pic) return;

        m_pictureQuality = pic;
        // FindObjectsOfTypeAll also returns inactive instances, so water objects that are not
        // currently enabled are configured too.
        MirroWater[] tmpArr = Resources.FindObjectsOfTypeAll<MirroWater>();
        switch (pic)
        {
            // Uses the same Unity quality level 2 and LOD 400 as High; Cinematic differs only in
            // its keyword and in turning EnableConsort on.
            case (int)PictureQuality.Cinematic:    // 电影级质量
                QualitySettings.SetQualityLevel(2);
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                QualitySettings.vSyncCount = 0;
                QualitySettings.antiAliasing = 0;
                EffectKeyMaterial("CINEMATIC_QUALITY", true);
                EffectKeyMaterial("MEDIUM_QUALITY", false);
                EffectKeyMaterial("LOW_QUALITY", false);
                EffectKeyMaterial("HIGH_QUALITY", false);
 
                Shader.globalMaximumLOD = 400;
                // The singletons are checked because they can be absent when this runs; the
                // remaining settings still apply.
                if (ShadowLight.Instance != null)
                {
                    ShadowLight.Instance.IsEanbleShadow = true;
                }
                if (CameraController.Instance != null)
                {
                    CameraController.Instance.EnableConsort(true);	
                
                }
                for (int i = 0; i < tmpArr.Length; i++ )
                {
                    tmpArr[i].SetUseRenderTexture(true);
                    tmpArr[i].m_WaterMode = MirroWater.WaterMode.Both;
                }
                
                break;
            case (int)PictureQuality.High:    // 高品质
                QualitySettings.SetQualityLevel(2);
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                QualitySettings.vSyncCount = 0;
                QualitySettings.antiAliasing = 0;
                EffectKeyMaterial("HIGH_QUALITY", true);
                EffectKeyMaterial("MEDIUM_QUALITY", false);
                EffectKeyMaterial("LOW_QUALITY", false);
                EffectKeyMaterial("CINEMATIC_QUALITY", false);

                Shader.globalMaximumLOD = 400;
                
                if (ShadowLight.Instance != null)
                {
                    ShadowLight.Instance.IsEanbleShadow = true;
                }
                if (CameraController.Instance != null)
                {
                    CameraController.Instance.EnableConsort(false);
                }
                for (int i = 0; i < tmpArr.Length; i++)
                {
                    tmpArr[i].SetUseRenderTexture(true);
                    tmpArr[i].m_WaterMode = MirroWater.WaterMode.Both;
                }

                break;
            // Medium drops to quality level 1 and LOD 300, turns shadows off and limits water to
            // Refractive mode.
            case (int)PictureQuality.Medium:   // 中品质
                QualitySettings.SetQualityLevel(1);
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.vSyncCount = 0;
                QualitySettings.antiAliasing = 0;

                EffectKeyMaterial("CINEMATIC_QUALITY", false);
                EffectKeyMaterial("MEDIUM_QUALITY", true);
                EffectKeyMaterial("LOW_QUALITY", false);
                EffectKeyMaterial("HIGH_QUALITY", false);
                 
                Shader.globalMaximumLOD = 300;
                if (ShadowLight.Instance != null)
                {
                    ShadowLight.Instance.IsEanbleShadow = false;
                }
                if (CameraController.Instance != null)
                {
                    CameraController.Instance.EnableConsort(false);
                }

                for (int i = 0; i < tmpArr.Length; i++)
                {
                    tmpArr[i].SetUseRenderTexture(true);
                    tmpArr[i].m_WaterMode = MirroWater.WaterMode.Refractive;
                }
                break;
            // Low uses quality level 0 and LOD 200, turns off render textures for water and leaves
            // m_WaterMode as it was.
            case (int)PictureQuality.Low:    // 低品质
                QualitySettings.SetQualityLevel(0);
                QualitySettings.masterTextureLimit = 0;
                QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
                QualitySettings.antiAliasing = 0;
                QualitySettings.vSyncCount = 0;

                EffectKeyMaterial("CINEMATIC_QUALITY", false);
                EffectKeyMaterial("MEDIUM_QUALITY", false);
                EffectKeyMaterial("LOW_QUALITY", true);
                EffectKeyMaterial("HIGH_QUALITY", false);

                
                Shader.globalMaximumLOD = 200;
                if (ShadowLight.Instance != null)
                {
                    ShadowLight.Instance.IsEanbleShadow = false;
                }
                if (CameraController.Instance != null)
                {
                    CameraController.Instance.EnableConsort(false);
                }
                for (int i = 0; i < tmpArr.Length; i++)
                {
                    tmpArr[i].SetUseRenderTexture(false);
                }
                break;
        }
    }

    /// <summary>
    /// Only records the code; nothing is reloaded here, and the value is written on the next Save.
    /// </summary>
    public void SetLanguage(string lang)
    {
        m_CurrentLanguage = lang;
    }

    /// <summary>
    /// Shader keywords set here are global, so they affect every material whose shader uses them.
    /// </summary>
    private void EffectKeyMaterial(string keyname, bool isEnable)
    {
        if(isEnable)
        {
            Shader.EnableKeyword(keyname);
        }
        else
        {
            Shader.DisableKeyword(keyname);
        }
    }
}
