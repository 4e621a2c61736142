using System.IO;
using UnityEngine;

public class ResourcePath
{
    public const string GuiDir = "UI/Prefabs/";
    public const string CSVDir = "CSV/";
    public const string SFXDir = "SFX/";
    public const string EffectDir = "Effect/";
    public const string PlayerDir = "Player/";
    public const string FashionDir = "Fashion/";
    public const string GraphmlDir = "Graphml/";
    public const string SceneDir = "Scene/";
    public const string BundleExtension = ".assetbundle";

    public static string GetLocalPath()
    {
        return Application.persistentDataPath + "/";
    }

    public static string GetLocalUriPath()
    {
        return "file://" + GetLocalPath();
    }

    public static string GetLocalUrlPath()
    {
        return GetLocalUriPath();
    }

    public static string GetRawFilePath()
    {
        return "file://" + Application.streamingAssetsPath + "/";
    }

    public static string GetLocalScenePath(string sceneName)
    {
        // Scene "town" gives persistentDataPath + "/Scene/town.assetbundle"; the Uri and Raw forms
        // only change the prefix.
        return GetLocalPath() + SceneDir + sceneName + BundleExtension;
    }

    public static string GetUriScenePath(string sceneName)
    {
        return GetLocalUriPath() + SceneDir + sceneName + BundleExtension;
    }

    public static string GetRawScenePath(string sceneName)
    {
        return GetRawFilePath() + SceneDir + sceneName + BundleExtension;
    }

    public static string GetResourceSubDir(uint modelId)
    {
        ResourceNodeInfo node;
        // Unknown ids and empty paths give an empty string.
        if (!ResourceNodeInfo.mTemplateList.TryGetValue(modelId, out node) || string.IsNullOrEmpty(node.path))
        {
            return string.Empty;
        }
        string dir = Path.GetDirectoryName(node.path);
        // Keeps only the folder part with a trailing slash: "Player/Hero/a.prefab" gives
        // "Player/Hero/". Backslashes the platform returns become forward slashes, and a bare file
        // name gives an empty string.
        return string.IsNullOrEmpty(dir) ? string.Empty : dir.Replace('\\', '/') + "/";
    }

    public static string GetBundleDirById(uint modelId)
    {
        return GetResourceSubDir(modelId);
    }
}
