/*
 * Slides a form's panels in from off-screen each time it opens, and snaps them back to their
 * resting places when it closes. Awake registers the animated children. OnOpen sets RunAnimCount
 * to the number of entries and starts BeginAnim, which records each target's rest position, moves
 * it to its start offset and launches one delayed tween per target. Each finished tween decrements
 * the counter, and reaching zero refreshes the tutorial. OnClose stops pending coroutines and
 * restores any target that is mid-tween or still at its start offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZalleVik
{
    public class AnimationForm : Form {

        #region 参数
        /// <summary>
        /// One entry per animated object. The object starts at animFromPos, waits startTime
        /// seconds, then tweens over durationTime to AnimToPos. AnimToPos is private and
        /// unserialized; it is filled in at open time from the object's own local position.
        /// </summary>
        [Serializable]
        public class UIAnimStruct
        {
            public GameObject animGameObj;
            public Vector3 animFromPos;
            Vector3 animToPos = new Vector3();

            public float startTime;
            public float durationTime = 0.3f;

            public Vector3 AnimToPos
            {
                get
                {
                    return animToPos;
                }
                set
                {
                    animToPos = new Vector3(value.x, value.y, value.z);
                }
            }
        }
        public List<UIAnimStruct> animList = new List<UIAnimStruct>();

        /// <summary>
        /// Entries registered through AddAnim; OnOpen and OnClose work only on this list.
        /// </summary>
        private List<UIAnimStruct> mAnimList = new List<UIAnimStruct>();

        #endregion

        #region 动画方法

        /// <summary>
        /// Number of tweens still pending in the current opening.
        /// </summary>
        protected int _runAnimCount = 0;

        [HideInInspector]
		public virtual bool IsRunAnim()
		{
			return RunAnimCount > 0;
		}


        public int RunAnimCount
        {
            get
            {
                return _runAnimCount;
            }
            set
            {
                _runAnimCount = value;

                // Any assignment or decrement that lands on 0 refreshes the tutorial, provided the
                // hero and its controller exist.
                if (_runAnimCount == 0)
                {
                    if (Hero.MyHero != null && Hero.MyHero.Controller != null)
                    {
                        Hero.MyHero.Controller.m_TutorialComponent.UpdateTutorial();
                    }
                }
            }
        }


        IEnumerator WaitForAnim(UIAnimStruct anim)
        {
            // Waits for the entry's delay, tweens the object to its rest position, then waits for
            // the tween's length before counting the entry as done.
            yield return new WaitForSeconds(anim.startTime);
            TweenPosition.Begin(anim.animGameObj, anim.durationTime, anim.AnimToPos);
            yield return new WaitForSeconds(anim.durationTime);
            RunAnimCount--;
        }



        protected override void Awake() {
            base.Awake();
            ReadBaseAnimation();
        }
        void ReadBaseAnimation()
        {
            // Only direct children are inspected, and they are matched by exact name.
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                GameObject subgameObject = gameObject.transform.GetChild(i).gameObject;
                if (subgameObject.name == "Left" || subgameObject.name == "Left (1)")
                {
                    // The panel itself slides in from x = -750 over 0.3 s, starting after 0.3 s.
                    AddAnim(subgameObject, 0.3f,0.3f,new Vector3(-750, 0, 0));

                    UIButtonMessage[] all = subgameObject.GetComponentsInChildren<UIButtonMessage>();
                    for (int j = 0; j < all.Length; ++j)
                    {
                        // Each button inside is staggered by 0.04 s and slides in from x = -150 at
                        // its own height. For example, the third button (j = 2) starts at 0.3 +
                        // 0.08 = 0.38 s.
                        AddAnim(all[j].gameObject, 0.3f,0.3f + 0.04f * j, new Vector3(-150, all[j].gameObject.transform.localPosition.y, 0));
                    }
                }
                else if (subgameObject.name == "Top" || subgameObject.name == "Top (1)")
                {
                    // A top bar drops in from y = 400 over 0.2 s, starting at 0.6 s.
                    AddAnim(subgameObject, 0.2f ,0.6f,new Vector3(0, 400, 0));
                }
            }  
        }

        protected void AddAnim(GameObject target, float duration,float start, Vector3 fromPos )
        {
            // An already registered target is ignored, so its first duration, delay and start
            // position stay in effect.
            if (HaveAnim(target))
            {
                return;
            }

            UIAnchor anchor = target.GetComponent<UIAnchor>();
            if (anchor != null)
            {
                // The anchor is turned off so it does not reposition the target while the tween
                // drives its position.
                anchor.enabled = false;
            }

            UIAnimStruct a = new UIAnimStruct();
            a.durationTime = duration;
            a.animGameObj = target;
            a.startTime = start;
            a.animFromPos = fromPos;
            mAnimList.Add(a);
        }

        bool HaveAnim(GameObject go)
        {
            foreach(var i in mAnimList)
            {
                if (i.animGameObj == go)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Open()
        {
            base.Open();
        }

        protected override void OnOpen() {
            base.OnOpen();

            //主界面不设置动画，否则玩家登录会有缓动镜头
            if (GetFormType() == FormType.FORM_TYPE_MAINNAV)
                return;

            // With nothing to animate, the counter is still assigned 0, which triggers the
            // tutorial refresh.
            if (mAnimList.Count == 0)
            {
                RunAnimCount = 0;
                return;
            }

            // Coroutines from an earlier opening are stopped before the counter is reset to the
            // full number of entries.
            StopAllCoroutines();
            RunAnimCount = mAnimList.Count;
            StartCoroutine(BeginAnim());
        }

        IEnumerator BeginAnim()
        {
            // Rest positions are read only at the end of the frame, after the form has been
            // activated and opened.
            yield return new WaitForEndOfFrame();

            foreach (var anim in mAnimList)
            {
                anim.AnimToPos = anim.animGameObj.transform.localPosition;
                // Must come after the line above, because the rest position has to be captured
                // before the object is moved to its start offset.
                anim.animGameObj.transform.localPosition = anim.animFromPos;
                StartCoroutine(WaitForAnim(anim));
            }
        }

        public virtual void DisplayScaleAnim(GameObject obj = null)
        {
            // With no argument the whole form pops in, scaling from zero to full size in 0.2 s.
            if (obj == null)
            {
                transform.localScale = Vector3.zero;
                TweenScale.Begin(gameObject, 0.2f, Vector3.one, false);
            }
            else
            {
                obj.transform.localScale = Vector3.zero;
                TweenScale.Begin(obj, 0.2f, Vector3.one, false);
            }
            
        }
        protected override void OnClose() {
            base.OnClose();

            if (mAnimList.Count == 0)
                return;

            StopAllCoroutines();

            foreach (var anim in mAnimList)
            {
                TweenPosition tween = anim.animGameObj.GetComponent<TweenPosition>();
                // A target is snapped back to its rest position if it has a tween component or has
                // not yet left its start offset. This way the next opening reads the correct rest
                // position.
                if (tween || anim.animGameObj.transform.localPosition == anim.animFromPos)
                {
                    if (tween)
                        tween.enabled = false;
                    anim.animGameObj.transform.localPosition = anim.AnimToPos;
                }
            }
        }
        #endregion
    }
}
