/*
 * Runs the game's NGUI user interface as a persistent singleton. Awake records itself as Instance,
 * finds the UIRoot above it and the object named UICamera, and creates four layer stacks keyed by
 * number: 0 main, 1 cinema, 2 hint and 3 waiting. Create instantiates a form prefab under a
 * parent. GetForm reuses a pooled form when one of the same name is closed or fully transparent,
 * and ClearAllForms empties every stack and destroys the pool. Other helpers switch the UI
 * camera's culling bit and audio listener, rebuild the main stack after a scene load, and render
 * character or model previews into a UITexture.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;


namespace ZalleVik{
/// <summary>
/// Other code reaches the manager through Instance, which stays null until Awake has run.
/// </summary>
public class FormManager : MonoBehaviour {
	
		
	/// <summary>
	/// No duplicate check is made, so the last FormManager to run Awake takes this slot.
	/// </summary>
	private static FormManager mInstance;
	private Camera mUiCamera;
	[HideInInspector]
	public UIRoot MyUIRoot;
	
	//Form的缓存池
	private List<Form> mCacheForms     = new List<Form> ();        
	
	//每个layer是一个form的管理栈
	Dictionary<int, UILayerStack> layerstacks = new Dictionary<int, UILayerStack>();
	
	

	/// <summary>
	/// Fetched from CameraController on first request and kept for later calls.
	/// </summary>
	private ScreenToColorEffect npcChatScreenToColorEffect;
	public ScreenToColorEffect GetNpcChatScreenToColorEffect(){
		if(npcChatScreenToColorEffect == null){

			npcChatScreenToColorEffect= CameraController.Instance.GetScreenToColorEffect();
		}
		return npcChatScreenToColorEffect;
	}
	public static FormManager Instance
	{
		get { return mInstance;  }
	}

	/// <summary>
	/// The layers are built here rather than in Start, so GetLayer already works when other
	/// scripts' Start methods run.
	/// </summary>
	void Awake()
	{
		mInstance = this;
		//Persistent
		DontDestroyOnLoad(this.gameObject);
		MyUIRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
		
		// Without a root, nothing below runs: no UI camera is stored and no layer stacks exist.
		if (null == MyUIRoot)
		{
			Debuger.Log("there is no root here!");
			return;
		}
		
		// This needs an active object named UICamera in the scene, because GameObject.Find returns
		// null for an inactive or absent object.
		mUiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		
		//创建主界面的layer, 有两类FORM, 一类会压栈, 一类不会
		CreateUILayer<MainUILayer>("MainUILayer", 0);
		//等待界面的layer
		CreateUILayer<WaitingUILayer>("WaitingUILayer", 3);
		//飘浮提示文本的Layer
		CreateUILayer<HintUILayer> ("HintUILayer",2);
		
		// Each number must be unique because layerstacks.Add throws on a repeated key. ShowLayers
		// reads these numbers as bit positions 1, 2, 4 and 8.
		CreateUILayer<UILayerStack> ("CinemaUILayer",1);
		
	}
	
	
	/// <summary>
	/// Despite their names, these three properties hold layer indices from LayerMask.NameToLayer
	/// (-1 for an undefined layer name), not bit masks.
	/// </summary>
	public int unActiveLayerMask{get;set;}
	public int ActiveLayerMask{get;set;}

    public int NameGuilLayerMask{get;set;}//name gui


	void Start()
	{
		unActiveLayerMask = LayerMask.NameToLayer("UnActiveGUILayer");
		ActiveLayerMask = LayerMask.NameToLayer("GUILayer");
        NameGuilLayerMask = LayerMask.NameToLayer("UnitIconLayer");
        // The name layer starts out visible on the UI camera.
        Instance.ShowNameGuilLayer(true);
	}
    /// <summary>
    /// Only one bit of the camera's mask changes. If UnitIconLayer is index 9, showing ORs in 1
    /// &lt;&lt; 9 = 512, and hiding ANDs with ~512, which clears that bit and leaves every other
    /// layer as it was.
    /// </summary>
    public void ShowNameGuilLayer(bool isShow)
    {
        if (isShow)
        {
            mUiCamera.cullingMask |= 1 << NameGuilLayerMask;
        }
        else
        {
            mUiCamera.cullingMask &= ~(1 << NameGuilLayerMask);
        } 
    }

	/// <summary>
	/// Returns the object holding the UIRoot found in Awake. Find, GetForm and
	/// EnableCameraAdaptation use it as their search start or default parent.
	/// </summary>
	public GameObject QueryRoot()
	{
		if (null == MyUIRoot)
		{
			Debuger.Log("there is no root here!");
		}
		
		return MyUIRoot.gameObject;
	}
	
	public Camera GetUiCamera()
	{
		return mUiCamera;
	}

	public void EnableAudioListener()
	{
		

		
		// Camera.main is the first enabled camera tagged MainCamera; a listener is taken only from
		// that camera.
		AudioListener newlistener = Camera.main != null? Camera.main.GetComponent<AudioListener>():null;
		
		// Only one listener should be left on: the UI camera's listener (added if needed) when the
		// main camera has none, otherwise the main camera's listener with the UI camera's listener
		// switched off.
		if( newlistener == null){
			
			
			AudioListener ui= mUiCamera.GetComponent<AudioListener>();
			if(ui==null){
				ui=mUiCamera.gameObject.AddComponent<AudioListener>();
				
			}
			ui.enabled = true;
		}else {
			
			AudioListener ui= mUiCamera.GetComponent<AudioListener>();
			if(ui!=null){
				ui.enabled = false;
				
			}
			
			newlistener.enabled=true;
		}
		
		
		
		
	}
    /// <summary>
    /// Enables the camera adaptation.
    /// </summary>
    /// <param name="enableCamera">If set to <c>true</c> enable camera.</param>
    public void EnableCameraAdaptation(bool enableCamera)
    {
        // Looks for the component on the root object and its ancestors; when none is found the
        // call does nothing.
        UICameraAdaptation uiAdap = QueryRoot().GetComponentInParent<UICameraAdaptation>();
        if (uiAdap != null)
        {
            uiAdap.EnableCameraAdaptation(enableCamera);
        }
    }
    /// <summary>
    /// Builds an empty child of the manager with an identity local transform and the manager's own
    /// layer, then attaches the stack component T and registers it under the given number.
    /// </summary>
    public void CreateUILayer<T>(string name, int layer) where T:UILayerStack
	{
		//创建游戏对象
		GameObject obj = new GameObject();
		obj.name               = name;
		obj.transform.parent   = this.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale    = Vector3.one;
		obj.layer                   = this.gameObject.layer; 
		
		
		
		T component = obj.AddComponent<T>();
		component.Layer = layer;
		// If the number is already taken, Add throws after the GameObject has already been
		// created.
		layerstacks.Add(layer, component);
	}
	
	
	public void ClearAllForms()
	{
		// Coroutines are stopped first so none keeps working on forms that are about to be
		// destroyed.
		this.StopAllCoroutines();
		//把所有栈中的form都销毁
		foreach (var item in layerstacks) 
		{
			item.Value.ClearAllForms();
		}


		
		// DestroyImmediate removes the pooled forms within this frame, and the list is then
		// emptied so GetFreeInCache cannot return destroyed entries.
		for (int i = 0; i < mCacheForms.Count; i++)
		{
			UnloadTextures (mCacheForms [i].gameObject);
			DestroyImmediate (mCacheForms [i].gameObject);
			
		}
		mCacheForms.Clear();


		HintUILayer.Instance.Close();



	}
	
   
   

	//根据prefab名字连接到root下面
	public Form Create(string prefabPathName, GameObject parent)
	{
		//创建对象
		GameObject tempNode = null;

        UnityEngine.Object tempFormObj = null;
        // These five names load from built-in resources under the "Game/" prefix, for example
        // "Game/LoadingForm"; every other name goes through GetGui.
        if ("ResUpdateForm" == prefabPathName || "SplashForm" == prefabPathName || "LoadingForm" == prefabPathName || "MessageBox" == prefabPathName||"UIPressWave" == prefabPathName)
        {
            string name = "Game/" + prefabPathName;
            tempFormObj = ResourceManager.Instance.GetBuiltIn(name, typeof(GameObject));
        }
        else
        {
            tempFormObj = ResourceManager.Instance.GetGui(prefabPathName);
        }
		
		// A missing prefab is only logged; the method then returns null.
		if(tempFormObj == null){
			Debuger.Log(prefabPathName);
		}
		if (tempFormObj != null)
		{
			// The cast with as yields null if the loaded asset is not a GameObject, and then the
			// method returns null.
			tempNode            = UnityEngine.Object.Instantiate(tempFormObj) as GameObject;
		}
		
		if (null != tempNode)
		{
			// With a null parent the node stays at the scene root, so the local values below are
			// world values.
			if( null != parent)
			{
				tempNode.transform.parent = parent.transform;  
			}
            tempNode.transform.localScale = Vector3.one;
			tempNode.transform.localPosition = Vector3.zero;
			tempNode.transform.localRotation = Quaternion.identity;
			// The name is set to the prefab name, without the "(Clone)" suffix that Instantiate
			// adds, because GetFreeInCache matches pooled forms by this exact name.
			tempNode.name = prefabPathName;
		}
		
		// Returns null when nothing was created or the root has no Form component.
		return tempNode!=null?tempNode.GetComponent<Form>():null;
	}
	
	//返回到这个堆栈中空闲的目标
	static private Form GetFreeInCache(ref List<Form> lists, string cellPrefabName)
	{
		Form returnCell = null;
		// The scan takes the first pooled form with the requested name that is closed, or whose
		// UIPanel alpha is below 1e-7 and so is effectively invisible.
		for (int i = 0; i < lists.Count; i++)
		{
			UIPanel panel = lists [i].gameObject.GetComponent<UIPanel>();
			if (lists[i].gameObject.name == cellPrefabName)
			{
				if (lists [i].IsClosed () || (panel != null && panel.alpha < 0.0000001f))
				{
					returnCell = lists[i];
					break;
				}
			}
		}
		
		//找不到创建之
		if (null == returnCell)
		{
			// Only a form that was actually created is added to the pool; on failure, null is
			// returned and nothing is cached.
			returnCell = FormManager.Instance.Create(cellPrefabName, null);
			if (null != returnCell)
			{
				lists.Add( returnCell);
			}
		}
		
		return returnCell;
	}
	
	//根据form名字，查找层级下面所有的From
	public Form Find(string formName )
	{
		Form rt = null;
		
		GameObject obj = null;
		
		// The search starts at the UI root, so forms outside it are not found. The result is null
		// when UnityHelper.Find returns null or the object has no Form.
		obj = UnityHelper.Find(this.QueryRoot (), formName, true);
		
		if ( null != obj ) 
		{
			rt = obj.GetComponent<Form>();
		}
		
		return rt;
	}
	
	//从缓存池中找
	public Form GetForm(string formName,GameObject parent)
	{
		// This may create and pool a new instance when no free one exists.
		Form form = GetFreeInCache(ref mCacheForms, formName);
		if (form != null) {
		
			if (parent != null) {
				form.gameObject.transform.parent = parent.transform;

			} else 
			{
				// Without a parent, the form is attached to the UI root.
				form.gameObject.transform.parent = QueryRoot ().transform;
			}
		
		
			// The form is moved to local z -1000 and unit scale; its rotation is left as it was.
			form.gameObject.transform.localPosition = new Vector3 (0, 0, -1000);

			form.gameObject.transform.localScale = new Vector3 (1, 1, 1);


		}
        
		return form;
	}
	
	
	
	/// <summary>
	/// Gets all atlas.
	/// </summary>
	/// <returns>The all atlas.</returns>
	/// <param name="root">Root.</param>
	/// <param name="atlases">Atlases.</param>
	public void GetAllAtlas(GameObject root , ref Dictionary<string,UIAtlas> atlases)
	{	
		GameObject currentChildrenGameObject = null;
		// Walks all descendants depth first, but not root itself, and keeps the first atlas seen
		// under each name. For example, two sprites using an atlas named Common add one entry.
		for (int Loop = 0; Loop < root.transform.childCount;Loop ++)
		{
			currentChildrenGameObject = root.transform.GetChild(Loop).gameObject;
			
			UISprite uiSprite = currentChildrenGameObject.GetComponent<UISprite>();
			if ( uiSprite != null && uiSprite.atlas != null)
			{
				UIAtlas tempAtlas = null;
				if (!atlases.TryGetValue(uiSprite.atlas.name,out tempAtlas))
				{	
					atlases.Add(uiSprite.atlas.name,uiSprite.atlas);
				}
			}
			
			
			//递归遍历
			GetAllAtlas(currentChildrenGameObject,ref atlases);
		}
	}
	
	private void UnloadTextures(GameObject root)
	{
	}
	
	//隐藏指定的层
	public void ShowLayers(uint layer, bool isShow)
	{
		// The layer argument is a bit mask in which bit n selects the stack numbered n. Shift
		// binds tighter than &, so the test is (1 << Layer) & layer. For example, 5 (binary 101)
		// selects stacks 0 and 2.
		foreach( var item in layerstacks)
		{
			if ((1 << item.Value.Layer & (long)layer) != 0)
			{
				item.Value.ShowLayer(isShow);	
			}
		}	
	}
	
	//查询某层layer
	public UILayerStack GetLayer(int layer)
	{
		UILayerStack tempLayer = null;
		
		// Returns null when no stack has that number.
		layerstacks.TryGetValue(layer, out tempLayer);
		
		return tempLayer;
	}
	
	
	public void LoadSceneFinished()
	{

        // Does nothing until the hero and its map info exist.
        if (Hero.MyHero == null || Hero.MyHero.mapInfo == null)
        {
            return;
        }
        // On a map of type 7, the main stack is reset to only the new-player main view, a hint
        // form is popped, and the rest is skipped.
        if (Hero.MyHero.mapInfo.maptype == 7)
        {
            MainUILayer.Instance.ClearAllForms();
            MainUILayer.Instance.PushForm(FormType.FORM_TYPE_NEWMAINVIEW);
            HintUILayer.Instance.PopForm();
            return;
        }


        if(MainView.Instance)
		MainView.Instance.ShowChatNpc(false,0,string.Empty);


        // Leaving a type 7 map clears the main stack, so the count check below then pushes the
        // normal views from scratch.
        if(Hero.MyHero.oldMapInfo != null  && Hero.MyHero.oldMapInfo.maptype == 7)
        {
            MainUILayer.Instance.ClearAllForms();
            
        }


			
		// Audio stays disabled while forms are pushed or reopened and is turned back on afterward.
		SingletonMonoBehaviour<AudioController>.Instance.DisableAudio = true;
		// An empty stack gets the unit icon view and then the main view; otherwise the stack's
		// existing forms are reopened.
		if (MainUILayer.Instance.GetFormStackNum() == 0)
		{
			//压队伍的界面
			MainUILayer.Instance.PushForm("UnitIcon2DView");
            MainUILayer.Instance.PushForm(FormType.FORM_TYPE_MAINVIEW);
		}
		else 
		{
			//重新压入主界面
			MainUILayer.Instance.ReOpen();
		}
		SingletonMonoBehaviour<AudioController>.Instance.DisableAudio = false;
	}


    public void RemoveCacheForm(Form item)
    {

        // Removes the form from the pool only and does not destroy it; List.Remove does nothing
        // when the item is absent.
        mCacheForms.Remove(item);
    }





	/// <summary>
	/// 加载物品并穿戴
	/// </summary>
    public static void LoadItem(int i, PlayerClass cls, uint body, uint weapon, uint weaponEffectId, uint wingid, uint wingEffectId, ref GameObject parent, ref GameObject go, FormType formtype,FashionComponet.LoadFinishedCallback callBack=null)
	{
		// Builds a character preview: it takes the class's built-in prefab, gets an instance from
		// ObjectPool, and applies body, weapon, weapon effect and wing through an added
		// FashionComponet.
		string path = DataManager.GetPlayerBuiltIn(cls);

		GameObject prefab = ResourceManager.Instance.GetBuiltIn(path, typeof(GameObject)) as GameObject;
		GameObject item = ObjectPool.Instance.CreateObject(prefab, Vector3.zero, Quaternion.identity);
		FashionComponet fashion = item.AddComponent<FashionComponet>();
		fashion.SetBody(body, callBack, false); // body
		fashion.SetWeapon(weapon, FashionComponet.weaponpoint, null); // weapon
        fashion.SetWeaponEffect(weaponEffectId);
        fashion.SetWing(wingid, wingEffectId);
		// The prefab must carry a NavMeshAgent and a CharacterController; both are turned off so
		// the preview does not move or collide.
		item.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		item.GetComponent<CharacterController>().enabled = false;
		item.transform.parent = parent.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
		item.transform.localScale = new Vector3(1, 1, 1);
		// The index i is appended to the name so that several previews under one parent can be
		// told apart; the result is returned through go.
		item.name += i.ToString();;
		go = item;
	}

	public static GameObject DrawModel (MonoBehaviour holder, UITexture modeltex, 
	                                    string modelpath, LoadFinishedProcessor.LoadFinishedCallback loadFinished=null, int cameraIndex=-1)
	{	
		// A disabled holder gets null and nothing is built.
		if(!holder.enabled)
		{
			return null;
		}
		GameObject modelRoot = new GameObject();
		// The position is set before parenting, and assigning transform.parent keeps world
		// position, so the root ends up at world y -1000.
		modelRoot.transform.localPosition = new Vector3 (0f, -1000f, 0f);
		modelRoot.transform.parent = AppGame.Instance._UnitRoot.transform;// transform

		GameObject target = null;
		target = new GameObject();
		target.name = "Target";
		target.transform.parent = modelRoot.transform;
		target.transform.localPosition = Vector3.zero;
		target.transform.localRotation = Quaternion.identity;
		target.transform.localScale = Vector3.one;
		
		GameObject modelCamera = new GameObject ();
		modelCamera.name = "ModelCamera";
		modelCamera.transform.parent = modelRoot.transform;
		modelCamera.transform.localPosition = Vector3.zero;
		modelCamera.transform.localRotation = Quaternion.identity;
		modelCamera.AddComponent<Camera>();
		// The aspect follows the texture's size; a 256 by 512 texture gives 0.5.
		modelCamera.GetComponent<Camera>().aspect = (float)modeltex.width / modeltex.height;
		// The cast requires the UITexture's main texture to be a RenderTexture; any other texture
		// type throws.
		modelCamera.GetComponent<Camera>().targetTexture = (RenderTexture)modeltex.mainTexture;
        modelCamera.GetComponent<Camera>().targetTexture.MarkRestoreExpected();
		  
	    LoadFinishedDrawModel processor = new LoadFinishedDrawModel(target, modeltex, loadFinished, cameraIndex);
		// A model already available as a built-in is handed to the processor at once. Otherwise it
		// is loaded by a ResourceManager coroutine, using the file name without its extension as
		// the asset name, for example "Hero" from "Models/Hero.prefab".
		GameObject model = ResourceManager.Instance.GetBuiltIn(modelpath, typeof(GameObject)) as GameObject;
		if (null == model)
		{
			ResourceManager.Instance.StartCoroutine(ResourceManager.Instance.LoadAsset(modelpath, Path.GetFileNameWithoutExtension(modelpath), processor));
		}
		else 
		{
						
			processor.OnLoadAssetFinished(model);
		}
		
		// The root returns at once, even while an asynchronous load is still running; the caller
		// owns it and must destroy it.
		return modelRoot;
		
	}
	
	
}
	
}
