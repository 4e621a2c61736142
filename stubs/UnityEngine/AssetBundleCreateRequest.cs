// Stand-in for the Unity engine: AssetBundleCreateRequest, done at once.
namespace UnityEngine
{
    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            isDone = true;
        }

        public AssetBundle assetBundle { get; private set; }
    }
}
