/*
 * Keeps the installed resource and dll version numbers in a one-line local file, resConfig, as
 * "isFullPackage|resVersion|dllVersion". Init reads that file, or rebuilds it from the build's
 * pack values when it is missing or malformed. ServerRes is filled from a network packet, and
 * UpdateResComplete copies its resource version into the local record. The DownLoad coroutine
 * fetches a URL and hands the result to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// The fields follow the order of the three pipe-separated numbers in resConfig.
/// </summary>
public class LocalRes
{
	public int isFullPackage;//是否使用完整的包
	public int resVersionNum;
	public int dllVersionNum;
}

public class ServerRes
{
	public int resVersionNum;
	public string serverResAddress;
	public int dllVersionNum;
	public string dllName;

	public void InitFromPack(NetPacket packet)
	{
		// The four reads follow a fixed order, so they must match the order in which the sender
		// wrote the packet.
		packet.Read(out resVersionNum);
		packet.Read(out serverResAddress);
		packet.Read(out dllVersionNum);
		packet.Read(out dllName);

		// A platform folder is appended to the address; for example, "res/" becomes "res/Android/"
		// on Android. Web players and any unlisted platform get "PC/".
		if(Application.platform==RuntimePlatform.WindowsWebPlayer || Application.platform==RuntimePlatform.OSXWebPlayer)
			serverResAddress+="PC/";
		else if(Application.platform==RuntimePlatform.Android)
			serverResAddress+="Android/";
		else if(Application.platform==RuntimePlatform.IPhonePlayer)
			serverResAddress+="Iphone/";
		else
			serverResAddress+="PC/";
	}
}

public class ResUpdateManager : MonoBehaviour {

	private static ResUpdateManager m_Instance;
	public static ResUpdateManager Instance
	{
		get
		{
			return m_Instance;
		}
	}

	private ResUpdateManager()
	{
	}
	
	private void Awake()
	{
		// Instance stays null until Awake runs, and a later ResUpdateManager's Awake replaces it.
		m_Instance=this;
	}
	private void Start()
	{
	}

	private string resConfig="resConfig";

	public int m_packResVersionNum;//本地资源的版本号
	public int m_packDllVersionNum;//本地dll的版本号

	public LocalRes m_LocalRes=new LocalRes();//本地资源信息
	public ServerRes m_ServerRes=new ServerRes();//服务器资源信息

	public int m_IsFullPackage=1;//安装包是否是完整的资源

	public void Init()
	{
		bool check=false;
		if(check)//删除本地资源
		{
			Directory.Delete(ResourcePath.GetLocalPath(),true);
		}

		if(!Directory.Exists(ResourcePath.GetLocalPath()))//如果本地路径没有创建文件还不存在，创建资源目录
			Directory.CreateDirectory(ResourcePath.GetLocalPath());

		if(!Directory.Exists(ResourcePath.GetLocalPath()))
			return;

		//如果本地版本文件存在
		if(File.Exists(ResourcePath.GetLocalPath()+resConfig))
		{
			FileStream fileStream=new FileStream(ResourcePath.GetLocalPath()+resConfig, FileMode.Open);
			StreamReader sr=new StreamReader(fileStream);
			try
			{
				string resflag=sr.ReadLine();
				Debuger.Log("resflag:"+resflag);
				// An empty file makes ReadLine return null; it becomes "", which splits into one
				// element and falls through to the rebuild.
				string[] str=(resflag??"").Split('|');
				if(str.Length>=3)
				{
					// For "1|12|3", the record gets flag 1, resource version 12 and dll version 3.
					// A non-numeric field throws and lands in the catch, which keeps any fields
					// already parsed and leaves the file as it is.
					m_LocalRes.isFullPackage=int.Parse(str[0]);
					m_LocalRes.resVersionNum=int.Parse(str[1]);
					m_LocalRes.dllVersionNum=int.Parse(str[2]);
					// When the installed package's full-or-partial flag differs from the stored
					// one, the resource version is reset to -1 and the dll version is kept.
					if(m_LocalRes.isFullPackage!=m_IsFullPackage)//安装包中的资源类型变化，删除本地资源版本缓存
					{
						m_LocalRes.isFullPackage=m_IsFullPackage;
						m_LocalRes.resVersionNum=-1;
					}
				}
				else{
					// The streams are closed first because InitResConfigFromBuildIn deletes and
					// rewrites this same file.
					sr.Close();
					fileStream.Close();
					//从资源包中读取
					InitResConfigFromBuildIn();
				}
				sr.Close();
				fileStream.Close();
			}
			catch (System.Exception)
			{
				sr.Close();
				fileStream.Close();
			}
			
		}
		else 
		{
			//从资源包中读取
			InitResConfigFromBuildIn();
		}
	}

	public void InitResConfigFromBuildIn()
	{
		try{
			// A failed delete is only logged; SaveResConfig still rewrites the file afterwards.
			File.Delete(ResourcePath.GetLocalPath()+resConfig);
		}catch(System.Exception ex)
		{
			Debuger.Log(ex.ToString());
		}

		m_LocalRes.isFullPackage=m_IsFullPackage;
		m_LocalRes.resVersionNum=m_packResVersionNum;
		m_LocalRes.dllVersionNum=m_packDllVersionNum;

		SaveResConfig();
	}

	public static string VERSION_FILE="version.txt";

	/**
     * 把版本文件copy到本地
     * 
    **/
	public void CopyVersionFromRaw2Local()
	{
		// With isNeedRec false, DownLoad makes one attempt. The callback writes the fetched bytes
		// to the local path with FileMode.Create, which replaces any existing file.
		StartCoroutine(DownLoad(ResourcePath.GetRawFilePath()+VERSION_FILE,false,new HandleFinishDownload((WWW localVersion,byte[] bytes)=>{
			
			string localVersionPath=ResourcePath.GetLocalPath()+VERSION_FILE;
			string localVersionFloder = Path.GetDirectoryName(localVersionPath);
			
			if(!Directory.Exists(localVersionFloder))
			{
				Directory.CreateDirectory(localVersionFloder);
			}
			FileStream fs = new FileStream(localVersionPath, FileMode.Create);
			fs.Write(bytes, 0, bytes.Length);
			fs.Flush();
			fs.Close();
			fs.Dispose();
		}
	),string.Empty));
	}

	public delegate void HandleFinishDownload(WWW www,byte[] bytes);

	public WWW _www;

	//重置资源配置
	public void UpdateResComplete()
	{
		// Only the resource version is taken from the server; the dll version stays as it was.
		m_LocalRes.resVersionNum = m_ServerRes.resVersionNum;
		SaveResConfig();
	}

	public void SaveResConfig()
	{
		FileStream fs = new FileStream(ResourcePath.GetLocalPath()+resConfig, FileMode.OpenOrCreate);
		
		//清空文件
		fs.SetLength(0);//清空
		
		StreamWriter sw = new StreamWriter(fs);
		string str=m_LocalRes.isFullPackage+"|"+m_LocalRes.resVersionNum+"|"+m_LocalRes.dllVersionNum;
		sw.WriteLine(str);
		sw.Close();
		fs.Close();
	}

	public void Update()
	{}

	//文件下载
	IEnumerator DownLoad(string url,bool isNeedRec,HandleFinishDownload finishFun,string hash = ""){
		Debuger.Log("Update DownLoad url:"+url);
		
		// There are at most five attempts. A failed attempt is retried after a one-second wait
		// only when isNeedRec is true. If all five fail, the callback receives a null WWW and null
		// bytes.
		int nCount = 5;
		byte[] bytes = null;
		while(nCount>0)
		{
			nCount --;
			_www = new WWW (url);
			yield return _www;
			
			if(!string.IsNullOrEmpty(_www.error) && isNeedRec)
			{
				Debuger.Log("error:"+_www.error+url);
				_www = null;
				yield return new WaitForSeconds(1.0f);
			}
			else
			{
				bytes = _www.bytes;
				break;
			}
		}
		if(finishFun!=null)
			finishFun(_www,bytes);
	}
}
