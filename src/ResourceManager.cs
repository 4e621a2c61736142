/*
 * Loads asset bundles in coroutines, keeps them in two tables keyed by path, and hands out the
 * assets inside them. When a bundle is not held, lookups fall back to Resources or Shader.Find.
 * LoadAsset is the main path: it reuses a held bundle or makes one download per path through
 * ResourceMutex, builds the bundle from the WWW bytes, then gives the named asset to a
 * LoadFinishedProcessor. Clean drops bundles in m_ObjectBundle, while m_CommonBundle and the
 * by-name cache m_CommonAsset persist. ms_loadStatus counts running loads for IsLoadFinish, and
 * scene bundles go through LoadSceneItem into a LoadSceneContext instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Runtime.InteropServices; 
using UnityEngine;

public class ResourceManager : MonoBehaviour {
    /// <summary>
    /// Cache keyed by bare asset name, not bundle path, so assets of the same name from different
    /// bundles share one entry. GetGui, LoadAssetObject (for common loads), LoadAssetMount and
    /// LoadAssetAllObject fill it, and Clean does not empty it.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> m_CommonAsset = new Dictionary<string, UnityEngine.Object>();
    /**
     * <key path of bundle>
     * <valuee bundle file>
     * 不需要緩存的 bundle file
     */
    private Dictionary<string, AssetBundle> m_ObjectBundle = new Dictionary<string, AssetBundle>();
    // 需要緩存的bundle file
    private Dictionary<string, AssetBundle> m_CommonBundle = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Marks each bundle path whose download is in progress, so concurrent LoadAsset calls for one
    /// path download it only once.
    /// </summary>
    private ResourceMutex _resource_lock_ = new ResourceMutex();
    public delegate void LoadCallBack(LoadSceneContext sceneContext);

    /// <summary>
    /// Because this is a public field on a MonoBehaviour, it is serialized, so values set on the
    /// component in a scene or prefab replace this initializer.
    /// </summary>
    public string[] m_PreLoadSfx = new string[] {
	"SFX/sfx_sword_lianji11_112","SFX/sfx_sword_lianji12_112","SFX/sfx_sword_lianji13_112"
	,"SFX/sfx_sword_lianji14_112","SFX/sfx_archer_lianji11","SFX/sfx_archer_lianji12",
	"SFX/sfx_archer_lianji13","SFX/sfx_archer_lianji14","SFX/sfx_mage_lianji11",
	"SFX/sfx_mage_lianji12","SFX/sfx_mage_lianji13","SFX/sfx_mage_lianji14","SFX/sfx_warrior_jianguangbaopo_bomb", "SFX/sfx_sword_wujisha","SFX/sfx_gunner_explosion",
	"SFX/sfx_mage_ice","SFX/sfx_mage_fenlinzhen","SFX/sfx_mage_tianfa"};

    /// <summary>
    /// Running-load counter. LoadAsset raises it only when it downloads a bundle,
    /// LoadAssetAllObject raises it too, and each lowers it when done; loads that reuse a held
    /// bundle are not counted.
    /// </summary>
    private int ms_loadStatus;
    public int LoadCount()
    {
        return ms_loadStatus;
    }
    private static ResourceManager mInstance;

    public  static ResourceManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    public bool IsLoadFinish()
    {
        // The <= test keeps a count below zero reading as finished: ResetLoadStates with one load
        // running gives 0, and that load then ends at -1.
        return ms_loadStatus <= 0 ;
    }

    void Start() 
    {
       
        // Keeps the manager and its bundle tables alive across scene loads; bundles are freed only
        // through Clean or UnLoadObjectBundle.
        DontDestroyOnLoad(this);

        AppGame.AddReceiver(this.gameObject);
    }



    void Awake()
    {
        // A second manager is destroyed and returns before taking over mInstance, so the first one
        // keeps its tables.
        if (Instance != null)
        {
            ObjectPool.Instance.DestroyObject(this.gameObject);
            return;
        }
        mInstance = this;
        ms_loadStatus = 0;

    }

    void OnDestroy()
    {
        
        // Only the live singleton clears the shared state; the duplicate destroyed in Awake must
        // leave mInstance and the counter alone.
        if (mInstance != this)
            return;
        ms_loadStatus = 0;//強制重置status
        mInstance = null;
    }

    /// <summary>
    /// Unload(true) also destroys every asset already loaded from these bundles, so objects still
    /// using them lose those assets. Bundles in m_CommonBundle and the m_CommonAsset cache are left
    /// untouched.
    /// </summary>
    public void Clean()
    {
        foreach (var bundle in m_ObjectBundle)
        {
            bundle.Value.Unload(true); //Force unload including all the loaded objects.
        }
        m_ObjectBundle.Clear();
    }

    private void BeforeLoadNewScene()
    {
        // Pooled instances are destroyed first, and the non-common bundles they came from are
        // unloaded after.
        ObjectPool.Instance.DestroyAllObject();
        Clean();
        
    }
    /// <summary>
    /// A path counts only once its bundle is stored, not while it is still downloading, because
    /// LoadAssetBundle stores the bundle after building it.
    /// </summary>
    public bool IsHasAssetbundle(string prefabPath)
    {
        if (m_ObjectBundle.ContainsKey(prefabPath))
        {
            return true;
        }

        if (m_CommonBundle.ContainsKey(prefabPath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 取出 assetbundle 資源 
    /// </summary>
    public UnityEngine.Object GetLoadedObjectBundle(string prefabPath)
    {
        // The asset name is the last segment of the path, so "Prefab/Hero/warrior" gives
        // "warrior".
        string filename = System.IO.Path.GetFileNameWithoutExtension(prefabPath);
        return GetLoadedObjectBundle(prefabPath, filename);
    }

    /// <summary>
    /// 從 assetbundle 取出資源 
    /// </summary>
    public UnityEngine.Object GetLoadedObjectBundle(string prefabPath, string fileName)
    {
        // Returns null both when no bundle is held for the path and when the bundle has no asset
        // of that name.
        AssetBundle loadedBundle = GetLoadedBundle(prefabPath);

        if (loadedBundle != null)
        {
            // Strips any directory and extension, so "Gui/panel/Login.prefab" is looked up as
            // "Login"; assets in a bundle are found by bare name.
            fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            return loadedBundle.LoadAsset(fileName);
        }
        return null;
    }





    /// <summary>
    /// 卸載 assetbundle 資源 
    /// </summary>
    /// <param name="unloadAllLoadedObjects">If set to true, all objects, which are loaded from this AssetBundle will be unloaded. Otherwise only the AssetBundle's internal reference to the data is removed. This won't have any side-effects on objects already loaded from this AssetBundle. In other words, you may load a Texture, unload the bundle and still enjoy using the texture. However you will no longer be able to load it from the bundle.
    /// 如果为真，这个AssetBundle加载的所有对象都将被卸载。否则只有AssetBundle的内部对数据的引用被删除。这不会对已加载的AssetBundle中的对象有任何副作用。换句话说，你可以加载一个纹理，卸载包，并仍然享受使用纹理。然而你将无法再从包加载。
    /// </param>
    public void UnLoadObjectBundle(string prefabPath, bool unloadAllLoadedObjects = true)
    {
        // A path with no held bundle is ignored. Otherwise the path is removed from both tables,
        // since GetLoadedBundle may have found it in either.
        AssetBundle loadedBundle = GetLoadedBundle(prefabPath);

        if (loadedBundle != null)
        {
            loadedBundle.Unload(unloadAllLoadedObjects);
            m_ObjectBundle.Remove(prefabPath);
            m_CommonBundle.Remove(prefabPath);
        }
    }
    /// <summary>
    ///  加载 bundle 资源
    /// </summary>
    /// <param name="parentGO">需要加载到的父节点</param>
    /// <param name="prefabPath">资源的路径含文件名不含后缀</param>
    public void LoadGameObjectBundle(GameObject parentGO, string prefabPath, LoadFinishedProcessor.LoadFinishedCallback _callBack)
    {
        // The parent and callback travel in a LoadFinishedCreateObject, which LoadAssetObject
        // later passes the loaded asset to through OnLoadAssetFinished.
        LoadFinishedCreateObject _e = new LoadFinishedCreateObject();
        _e.parentGameObject = parentGO;
        _e._callBack = _callBack;

        LoadObjectBundle(prefabPath, System.IO.Path.GetFileNameWithoutExtension(prefabPath), _e);
    }




    public void LoadObjectBundle(string prefabPath, LoadFinishedProcessor _customParams = null)
    {
        // The file name comes from the path's last segment, so whether the bundle is common is
        // decided by the processor's isCommonAsset unless that segment is empty.
        LoadObjectBundle(prefabPath, System.IO.Path.GetFileNameWithoutExtension(prefabPath), _customParams);
    }

	//载图最大值
	public int LoadTexuterMaxCount(){
		if(DataManager.eLang == DataManager.ELang.eLangKO)return 13;
		if(DataManager.eLang == DataManager.ELang.eLangZH_T)return 8;
		if(DataManager.eLang == DataManager.ELang.eLangZH)return 7;
		if(DataManager.eLang == DataManager.ELang.eLangTH)return 1;
        if (DataManager.eLang == DataManager.ELang.eLangNA) return 7;
        return 0;
	}
	//载图开始值
	public int LoadTextureInitCount(){
	
		// Languages not listed return 0, including eLangNA, which has a maximum of 7 in
		// LoadTexuterMaxCount.
		if(DataManager.eLang == DataManager.ELang.eLangKO)return 10;
		if(DataManager.eLang == DataManager.ELang.eLangZH_T)return 8;
		if(DataManager.eLang == DataManager.ELang.eLangZH)return 7;
		if(DataManager.eLang == DataManager.ELang.eLangTH)return 1;
		return 0;
	}

	/// <summary>
	/// 加载loading界面需要的texture
	/// </summary>
	public void LoadLoadingTexture(int loadid, LoadFinishedProcessor _customParams = null)
	{
		// The id and the current language string are appended to the prefix: id 3 gives
		// "Texture/load/loading3" followed by the language. UnLoadLoadingTexture builds the same
		// string so it finds the same bundle.
		string path = string.Format("Texture/load/loading{0}{1}", loadid, DataManager.Instance.lang);
		ResourceManager.Instance.LoadObjectBundle(path,_customParams);
	}

	public void UnLoadLoadingTexture(int loadid)
	{
		string path = string.Format("Texture/load/loading{0}{1}", loadid, DataManager.Instance.lang);
		ResourceManager.Instance.UnLoadObjectBundle(path,true);
	}

    /// <summary>
    ///  加载 bundle 资源
    /// </summary>
    /// <param name="prefabPath">资源的路径不含文件名含后缀</param>
    public void LoadObjectBundle(string prefabPath, string fileName, LoadFinishedProcessor _customParams = null)
    {
        // Only null or empty paths are rejected here. The coroutine runs on this component, so it
        // stops if this object is destroyed or deactivated.
        if (string.IsNullOrEmpty(prefabPath))
        {
            Debuger.Log("there is not Resource Path : " + prefabPath);
            return;
        }
        StartCoroutine(LoadAsset(prefabPath, fileName, _customParams));
    }
    
    /// <summary>
    /// m_ObjectBundle is searched first, so a path present in both tables returns the non-common
    /// entry.
    /// </summary>
    public AssetBundle GetLoadedBundle(string prefabPath)
    {
        if (m_ObjectBundle.ContainsKey(prefabPath)) {
            return m_ObjectBundle[prefabPath];
        }
        if (m_CommonBundle.ContainsKey(prefabPath)) {
            return m_CommonBundle[prefabPath];
        }
        return null;
    }

    public static string GetAssetResourcePath(string prefabPath)
    {
        string retPath = string.Empty;
        // A copy in the local folder takes precedence over the packaged one. Existence is checked
        // with a file path, but WWW is given the URI form; for example, "Gui/gui" becomes the
        // local URI root plus "Gui/gui.assetbundle" when that file exists.
        if (File.Exists(ResourcePath.GetLocalPath() + prefabPath + ".assetbundle"))
        {
            retPath = ResourcePath.GetLocalUriPath() + prefabPath + ".assetbundle";
        }
        else
        {
            retPath = ResourcePath.GetRawFilePath() + prefabPath + ".assetbundle";
        }
        return retPath;
    }

    /// <summary>
    /// Works like LoadAssetBundle but ends silently on a download error. After storing the bundle,
    /// it starts a separate coroutine, which it does not wait for, to load fileName into
    /// m_CommonAsset.
    /// </summary>
    private IEnumerator LoadAssetMountBundle(string prefabPath, bool isCommonAsset, string fileName, LoadFinishedProcessor _customParams)
    {
        string bundleFile = GetAssetResourcePath(prefabPath);

        WWW download = new WWW(bundleFile);

        yield return download;

        if (!string.IsNullOrEmpty(download.error)) {
            yield break;
        }

        // WWW has already read the whole file into memory, and LoadFromMemoryAsync builds the
        // bundle from those bytes.
        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(download.bytes);

        yield return acr;

        if (acr.assetBundle != null)
        {
            if (isCommonAsset){
                m_CommonBundle[prefabPath] = acr.assetBundle;
            }
            else
            {
                m_ObjectBundle[prefabPath] = acr.assetBundle;
            }
            StartCoroutine(LoadAssetMount(acr.assetBundle, prefabPath, fileName));
        }
    }

    private IEnumerator LoadAssetMount(AssetBundle loadedBundle, string prefabPath, string fileName)
    {
        AssetBundleRequest req = loadedBundle.LoadAssetAsync(fileName);
        yield return req;
        // The indexer overwrites any existing entry of the same name, unlike the guarded add in
        // LoadAssetObject; an asset missing from the bundle stores null under that name.
        m_CommonAsset[fileName] = req.asset;
       
    }

    private IEnumerator LoadAssetMount(string prefabPath, string fileName, LoadFinishedProcessor _customParams)
    {
        // An empty fileName means a bundle-only load, which is always kept as common.
        bool isCommonAsset = (null != _customParams && _customParams.isCommonAsset) || string.IsNullOrEmpty(fileName);

        yield return StartCoroutine(LoadAssetMountBundle(prefabPath, isCommonAsset, fileName, _customParams));
    }

    public void LoadMountBundle(string prefabPath, string fileName, LoadFinishedProcessor _customParams = null)
    {
        if (string.IsNullOrEmpty(prefabPath))
        {
            Debuger.Log("there is not Resource Path : " + prefabPath);
            return;
        }

        // A bundle already loaded for this path makes this call a no-op.
        if (IsHasAssetbundle(prefabPath))
        {
            return;
        }

        StartCoroutine(LoadAssetMount(prefabPath, fileName, _customParams));
    }

    /// <summary>
    /// Downloads and builds one bundle and stores it in the table chosen by isCommonAsset. After a
    /// failed download or a null bundle nothing is stored, which LoadAsset detects by looking the
    /// path up again.
    /// </summary>
    private IEnumerator LoadAssetBundle(string prefabPath, bool isCommonAsset) {
        string bundleFile = GetAssetResourcePath(prefabPath);

        WWW download = new WWW(bundleFile);

        yield return download;

        if (!string.IsNullOrEmpty(download.error))
        {
            Debuger.Log("Error Resource has problem:" + prefabPath + ":" + download.error);
            yield break;
        }

        AssetBundleCreateRequest acr = AssetBundle.LoadFromMemoryAsync(download.bytes);

        yield return acr;

        if (acr.assetBundle != null)
        {
            if (isCommonAsset)
            {
                m_CommonBundle[prefabPath] = acr.assetBundle;
            }
            else
            {
                m_ObjectBundle[prefabPath] = acr.assetBundle;
            }
        }
    }

    /// <summary>
    /// Moves a held bundle from the non-common table to the common one, so Clean no longer unloads
    /// it. A bundle that is already common, or in neither table, is left alone.
    /// </summary>
    private void SwitchCommAssetBundle(string prefabPath, AssetBundle loadedBundle)
    {
        if (m_ObjectBundle.ContainsKey(prefabPath))
        {
            m_ObjectBundle.Remove(prefabPath);
            if(!m_CommonBundle.ContainsKey(prefabPath))
                m_CommonBundle[prefabPath] = loadedBundle;
        }
    }

    private IEnumerator LoadAssetObject(AssetBundle loadedBundle, string prefabPath, string fileName, LoadFinishedProcessor _customParams)
    {
        // A null bundle, as a waiter sees after a failed first load, or a bundle-only request ends
        // here without calling the processor.
        if (null == loadedBundle || string.IsNullOrEmpty(fileName))
            yield break;

        // Asking for an asset as common promotes its whole bundle, so a bundle first loaded as
        // non-common survives later Clean calls.
        if (_customParams != null && _customParams.isCommonAsset)
            SwitchCommAssetBundle(prefabPath, loadedBundle);
        AssetBundleRequest req = loadedBundle.LoadAssetAsync(fileName);
        yield return req;
        if (_customParams != null)
        {
            _customParams._obj = req.asset;
            // Only the first asset under a name enters the cache; later common loads of the same
            // name keep the earlier object.
            if (_customParams.isCommonAsset && !m_CommonAsset.ContainsKey(fileName))
                m_CommonAsset.Add(fileName, req.asset);
            // The processor gets the asset both in _obj and through the callback; it is null when
            // the bundle has no asset of that name.
            _customParams.OnLoadAssetFinished(req.asset);
        }
    }

    /// <summary>
    /// Counted in ms_loadStatus while it runs. Loads only GameObject assets and caches each by its
    /// name; Dictionary.Add throws on a name already in m_CommonAsset.
    /// </summary>
    public IEnumerator LoadAssetAllObject(AssetBundle loadedBundle)
    {
        if (null == loadedBundle)
            yield break;
        ms_loadStatus++;

        AssetBundleRequest req = loadedBundle.LoadAllAssetsAsync<GameObject>();
        yield return req;

        for (int i = 0; i < req.allAssets.Length; ++i)
        {
            m_CommonAsset.Add(req.allAssets[i].name, req.allAssets[i]);
        }
        ms_loadStatus--;
    }

    /// <summary>
    /// Takes one of three routes: reuse a held bundle, wait for another coroutine already
    /// downloading the same path, or download it here. On the last route, the path's lock is held
    /// until the asset is loaded or the failure is reported.
    /// </summary>
    public IEnumerator LoadAsset(string prefabPath, string fileName = null, LoadFinishedProcessor _customParams = null)
    {
        if (string.IsNullOrEmpty(prefabPath))
            yield break;

        AssetBundle loadedBundle = GetLoadedBundle(prefabPath);
        if (null != loadedBundle)
        {
            yield return StartCoroutine(LoadAssetObject(loadedBundle, prefabPath, fileName, _customParams));
            yield break;
        }

        // A failed try_lock means another LoadAsset is downloading this path. try_lock_croutine
        // returns only once this coroutine holds the lock, so the bundle is looked up again, and
        // null means the other load failed.
        if (!_resource_lock_.try_lock(prefabPath))
        {
            yield return StartCoroutine(_resource_lock_.try_lock_croutine(prefabPath));

            loadedBundle = GetLoadedBundle(prefabPath);
            yield return StartCoroutine(LoadAssetObject(loadedBundle, prefabPath, fileName, _customParams));

            _resource_lock_.unlock(prefabPath);

            yield break;
        }
        // Counted only on the downloading route, so IsLoadFinish covers this load until it leaves
        // through either branch below.
        ms_loadStatus++;
        // LoadAsset("Gui/gui") with no file name stores the bundle in m_CommonBundle, where Clean
        // leaves it.
        bool isCommonAsset = (null != _customParams && _customParams.isCommonAsset) || string.IsNullOrEmpty(fileName);
        yield return StartCoroutine(LoadAssetBundle(prefabPath, isCommonAsset));
        
        loadedBundle = GetLoadedBundle(prefabPath);
        // Both exits must lower the counter and release the lock; an unreleased lock would leave
        // every later load of this path waiting in try_lock_croutine.
        if (null == loadedBundle)
        {
            Debuger.Log("Error Resource has problem:" + prefabPath);
            if (_customParams != null)
            {
                _customParams.OnLoadAssetFinishedFailed(null);
            }
            ms_loadStatus--;
            _resource_lock_.unlock(prefabPath);

            yield break;
        }
        else
        { 
            Debuger.Log("Loaded file:" + prefabPath);
        }       

        yield return StartCoroutine(LoadAssetObject(loadedBundle, prefabPath, fileName, _customParams));
        ms_loadStatus--;
        _resource_lock_.unlock(prefabPath);
    }


    /// <summary>
    /// Sets the counter to zero whatever loads are still running; those loads still decrement when
    /// they end.
    /// </summary>
    public void ResetLoadStates() {
        ms_loadStatus = 0;
    }

    /// <summary>
    /// 删除android平台私有目录下的Csharp_Update.dll ，直接退出游戏
    /// 防止资源发行时。dll修正后。以前的dll移除不掉。
    /// 
    /// 相同的目录逻辑 参考： ResourcePath.GetLocalUriPath()
    /// </summary>
    public static void DeleteDll()
    {
        // Reads the package name from the current Unity activity through JNI, and the using blocks
        // dispose the Java wrappers.
        string packageName; //包名.
        using (AndroidJavaClass _jc_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject _jo_Activity = _jc_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                packageName = _jo_Activity.Call<string>("getPackageName");
            }
        }
        string _file_dir_ = "/data/data/" + packageName + "/" + "files"; //android 手机下 程序的私有目录
        string _file_path_ = _file_dir_ + "/" + "Csharp_Update.dll";

        // File.Delete raises no error when the file is absent.
        System.IO.File.Delete(_file_path_);
    }

    //在使用CRC32校验时，需要重新定义CRC32的多项式POLYNOMIAL  
    private uint POLYNOMIAL = 0XEDB88320;
    //全局的 CRC 表  
    private uint[] table = new uint[256];
    //CRC 表判断是否生成
    private int have_table = 0;
    /// <summary>
    /// Each entry is its byte value after eight reflected shift-and-XOR steps against POLYNOMIAL;
    /// table[0] stays 0 because no step sees a set low bit. The table is filled once, on the first
    /// crc32 call.
    /// </summary>
    void make_table()
    {//生成CRC 表  
        have_table = 1;
        for (uint i = 0; i < 256; i++)
        {
            uint j = 0;
            //256 中每种情况都计算，存入 CRC 公共的表格中  
            table[i] = i;
            for (; j < 8; j++)
            {
                table[i] = (table[i] >> 1) ^ ((table[i] & 1) == 1 ? POLYNOMIAL : 0);
            }
        }
    }
    /// <summary>
    /// Inverts crc on entry and exit so a result can be passed back in to continue: crc32(crc32(0,
    /// a, a.Length), b, b.Length) equals the checksum of a followed by b. len must not exceed
    /// buff.Length, and each step indexes the table with the low 8 bits of crc XOR the byte.
    /// </summary>
    uint crc32(uint crc, byte[] buff, int len)
    { //基于所提供的CRC表，对buff进行len长度crc32，并与crc异或后返回  
        if (have_table == 0)
        {
            make_table();
        }
        crc = ~crc;
        for (int i = 0; i < len; i++)
        {
            crc = (crc >> 8) ^ table[(crc ^ buff[i]) & 0xff];

        }
        return ~crc;
    }


    public void LoadScene(string sceneName, LoadCallBack beginCallBack, LoadCallBack finishedCallBack)
    {
        // The bundles end up in the LoadSceneContext passed to the callbacks, not in the manager's
        // tables.
        StartCoroutine(LoadSceneItem(sceneName, beginCallBack, finishedCallBack));
    }

    /// <summary>
    /// Makes the same local-or-packaged choice as GetAssetResourcePath, but through the scene-path
    /// helpers. A download error leaves acrNormalRequest null and returns without logging, and the
    /// caller goes on to the main scene bundle anyway.
    /// </summary>
    public IEnumerator LoadSceneNormal(string sceneName,LoadSceneContext sceneContext)
    {
        string bundleFile = string.Empty;
        if (File.Exists(ResourcePath.GetLocalScenePath(sceneName)))
        {
            bundleFile = ResourcePath.GetUriScenePath(sceneName);
            Debuger.Log("local sence path:" + bundleFile);
        }
        else
        {
            bundleFile = ResourcePath.GetRawScenePath(sceneName);
            Debuger.Log("package sence path:" + bundleFile);
        }
        sceneContext.normalWWW = new WWW(bundleFile);

        yield return sceneContext.normalWWW;
        if (!string.IsNullOrEmpty(sceneContext.normalWWW.error))
        {
            yield break;
        }
        else
        {
            sceneContext.acrNormalRequest = AssetBundle.LoadFromMemoryAsync(sceneContext.normalWWW.bytes);

            yield return sceneContext.acrNormalRequest;
        }
    }









    public IEnumerator LoadSceneItem(string sceneName, LoadCallBack beginCallBack,LoadCallBack finishedCallBack)
    {
        LoadSceneContext sceneContext = new LoadSceneContext();

        if (beginCallBack != null)
        {
            beginCallBack(sceneContext);
        }

        // needLoadNormal is set true here, so the "_n" companion bundle is always loaded and
        // waited for before the main one.
        bool needLoadNormal = true;

        if (needLoadNormal)
        {
            sceneContext.hasNormal = true;
            yield return StartCoroutine(LoadSceneNormal(sceneName + "_n", sceneContext));
        }

		string bundleFile = string.Empty;
		if (File.Exists(ResourcePath.GetLocalScenePath(sceneName)))
		{
			bundleFile = ResourcePath.GetUriScenePath(sceneName);
			Debuger.Log("local sence path:" + bundleFile);
		}
		else
		{
			bundleFile = ResourcePath.GetRawScenePath(sceneName);
			Debuger.Log("package sence path:" + bundleFile);
		}
        
        sceneContext.www = new WWW(bundleFile);

        yield return sceneContext.www;
        // A failed main download returns without calling finishedCallBack; only beginCallBack has
        // run.
        if (!string.IsNullOrEmpty(sceneContext.www.error))
        {
            Debuger.Log("LoadAssetBundleFromFile error:" + sceneName + sceneContext.www.error);
            yield break;
        }
        else
        {
            sceneContext.acr = AssetBundle.LoadFromMemoryAsync(sceneContext.www.bytes);
            yield return sceneContext.acr;
            AssetBundle bundle = sceneContext.acr.assetBundle;
            // A null bundle only logs a warning; finishedCallBack still runs and can see the null
            // through sceneContext.acr.
            if (bundle == null)
            {
                Debuger.LogWarning("<<<<<<<<<<<<<<<<<<<<<<<<<<< acr.assetBundle = null");
            }

            // Drops the main WWW once its bytes are built into a bundle, while normalWWW stays
            // set.
            sceneContext.www = null;
        }

        if (finishedCallBack != null)
        {
            finishedCallBack(sceneContext);
        }


    }

    /// <summary>
    /// 取得遊戲資源  shader
    /// </summary>
    public Shader GetShader(string name) {
        Shader shader = null;

        // Once the "Shader/shader" bundle is held, shaders come only from it, so a name missing
        // there returns null rather than falling back to Shader.Find.
        if(IsHasAssetbundle("Shader/shader"))
        {
            shader = GetLoadedObjectBundle("Shader/shader", name) as Shader;
        }
        else
        {
            shader = Shader.Find(name);
        }

        return shader;
    }

    /// <summary>
    /// 取得遊戲資源  gui
    /// </summary>
    public UnityEngine.Object GetGui(string name) {
        UnityEngine.Object obj = null;
        string path = ResourcePath.GuiDir + name;

        // The cache is used only while the gui bundle is held. The asset is found by the last
        // segment of GuiDir + name, and the result, even null, is cached under name. Without the
        // bundle, Resources.Load runs on every call and matches only GameObjects.
        if (ResourceManager.Instance.IsHasAssetbundle("Gui/gui"))
        {
            if (m_CommonAsset.TryGetValue(name, out obj))
            {
                return obj;
            }
            obj = ResourceManager.Instance.GetLoadedObjectBundle("Gui/gui",path);
            m_CommonAsset.Add(name, obj);
        }
        else
        {
            obj = Resources.Load(path, typeof(GameObject));
        }
        return obj;
    }

	public UIAtlas GetAtlas(string str)
	{
		UIAtlas atlas = null;
		if(ResourceManager.Instance.IsHasAssetbundle("Gui/uiatlas")){
            // Atlases are prefabs found by the file name of str, and the UIAtlas is read off the
            // GameObject; a missing prefab or component yields null.
            GameObject uiGameObject = GetLoadedObjectBundle("Gui/uiatlas", System.IO.Path.GetFileNameWithoutExtension(str)) as GameObject;
            if (uiGameObject != null)
            {
                atlas = uiGameObject.GetComponent<UIAtlas>();
            }
		}else{
			atlas = Resources.Load(str, typeof(UIAtlas)) as UIAtlas;
		}
		return atlas;
	}
    /// <summary>
    /// 取得遊戲資源 csv
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
 
    public UnityEngine.Object GetCsv(string name) {
        // All CSV assets share one bundle at CSVDir + "csv"; name is the asset name inside it and
        // the suffix of the Resources path.
        string strBundle = ResourcePath.CSVDir + "csv";
        UnityEngine.Object obj = null;
        if (ResourceManager.Instance.IsHasAssetbundle(strBundle))
        {
            obj = ResourceManager.Instance.GetLoadedObjectBundle(strBundle, name);
        }
        else
        {
            string path = ResourcePath.CSVDir + name;
            obj = Resources.Load(path);
        }

        return obj;
    }

    /// <summary>
    ///  获取计算着色器
    /// </summary>
    public UnityEngine.Object GetBuiltIn(string name, Type systemTypeInstance)
    {
        // Always loaded from Resources under "BuiltIn/", never from a bundle; Resources.Load
        // returns null when the type does not match.
        string path = "BuiltIn/" + name;
        return Resources.Load(path, systemTypeInstance);
    }


}



/// <summary>
/// Per-key flags for coroutines on the main thread, not a thread lock: a key is held from a
/// successful try_lock until unlock. try_lock_croutine retries at the end of each frame and
/// finishes holding the key, so its caller must unlock, and unlocking a key not held does nothing.
/// </summary>
public class ResourceMutex
{
    private HashSet<string> locked_set_ = new HashSet<string>();

    public ResourceMutex() {
    }

    public bool is_locked(string _res) {
        return locked_set_.Contains(_res);
    }

    public  bool try_lock(string _res) {
        if (locked_set_.Contains(_res)) {
            return false;
        }
        locked_set_.Add(_res);
        return true;
    }
    public  IEnumerator try_lock_croutine(string _res) { 
        while (!try_lock(_res)) {
            yield return new WaitForEndOfFrame();
        }
    }
    public  void unlock(string _res) {
         locked_set_.Remove(_res);
    }
}
