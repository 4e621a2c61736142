// Stand-in for the Unity engine: AssetBundle. Bundles are built by the editor and are not here: a bundle
// read from bytes holds no assets, so every load answers null or nothing.
namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        public Object mainAsset { get { return null; } }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(binary != null && binary.Length > 0 ? new AssetBundle() : null);
        }

        public Object LoadAsset(string name) { return null; }
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(new Object[0]); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return new AssetBundleRequest(new Object[0]); }

        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }
}
