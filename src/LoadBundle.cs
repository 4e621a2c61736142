/*
 * On start, a coroutine loads a shader bundle from StreamingAssets/Scene, instantiates its main
 * asset, then downloads the scene bundle named by the level.
 */
using UnityEngine;
using System.Collections;

public class LoadBundle : MonoBehaviour
{

    public string LevelName = string.Empty;
	// Use this for initialization
    void Start()
	{
        StartCoroutine(Load(LevelName));
	}

    public IEnumerator Load(string level)
    {
        WWW shaders = new WWW("file://" + Application.dataPath + "/StreamingAssets/Scene/" + LevelName + "_BindShader.unity3d");
        yield return shaders;

        // Instantiated before the scene bundle is requested.
        UnityEngine.Object GenShader = shaders.assetBundle.mainAsset;
        GameObject.Instantiate(GenShader);

        WWW www = new WWW("file://" + Application.dataPath + "/StreamingAssets/Scene/" + level + ".unity3d");
        yield return www;

    }
}
