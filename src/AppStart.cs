/*
 * Startup component that publishes itself as a static instance and, in Awake, attaches the game's
 * manager components to its own GameObject in a fixed order.
 */
using UnityEngine;


public class AppStart : MonoBehaviour
{	
	public bool	useExternalServer	= false;	//如果为true，则传进去的IP为外网地址 ，如果为false，则传进去的IP为内网地址  如果为live版本，则这个值应恒为true
	public bool isDebug;
	public AccountType accountType;

	public int dllVersion;//需要和sql和服务器dll文件的版本号完全一致。
	
	public string			Server_IP = "192.168.1.231";
	public string			External_Server_IP = string.Empty;
	public CLIENTRESTYPE m_BuildInResType = CLIENTRESTYPE.ALL;
	
	public static AppStart Instance
	{
		get{ return mInstance; }
	}
	
	private static AppStart mInstance = null;
	void Awake() 
	{
		// Set before the components are added, so code they run on being added can already read
		// AppStart.Instance.
		mInstance = this;
		
		gameObject.AddComponent<AppGame>();
		gameObject.AddComponent<ResUpdateManager>();
		gameObject.AddComponent<ResourceManager>();
		gameObject.AddComponent<EffectManager>();
		gameObject.AddComponent<SpellEffectMgr>();
		gameObject.AddComponent<CoolDownMgr>();
		gameObject.AddComponent<VoiceHandler>();
		
		gameObject.AddComponent<CinematicManager>();
		
		gameObject.AddComponent<DownLoadManager>();
	}
}
