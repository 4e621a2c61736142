/*
 * Defers a refresh. Dirty marks the node, and the next Update runs OnReset once and clears the
 * flag, while Dirty(true) refreshes at once. The flag starts set, so the first Update always
 * refreshes.
 */
using UnityEngine;

namespace ZalleVik
{
    /// <summary>
    /// UI节点在非激活情况下，刷新表现数据
    /// </summary>
    public class DirtyNode : MonoBehaviour
    {
        /// <summary>
        /// 脏数据，当节点被激活时，需要刷新表现的数据
        /// </summary>
        protected bool mDirty = true;

        public virtual void Dirty(bool isRightNow = false)
        {
            mDirty = true;
            if (isRightNow)
            {
                OnReset();
                mDirty = false;
            }
        }

        protected virtual void OnReset()
        {

        }

        protected virtual void Update()
        {
            if (mDirty)
            {
                OnReset();
                mDirty = false;
            }
        }
    }

}
