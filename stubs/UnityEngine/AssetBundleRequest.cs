// Stand-in for the Unity engine: AssetBundleRequest, done at once.
namespace UnityEngine
{
    public sealed class AssetBundleRequest : AsyncOperation
    {
        readonly Object[] m_Assets;

        internal AssetBundleRequest(Object[] assets)
        {
            m_Assets = assets;
            // Unlike Unity, where loading can finish frames later, this request is done when made.
            isDone = true;
        }

        public Object asset { get { return m_Assets.Length > 0 ? m_Assets[0] : null; } }
        public Object[] allAssets { get { return (Object[])m_Assets.Clone(); } }
    }
}
