/*
 * A singleton UI stack layer. It hides the current top form while a layered form is pushed over
 * it, and re-shows the new top after a layered form is popped, but only when this layer's object
 * is on the active layer mask. Every pop also rechecks the tutorial.
 */
using UnityEngine;

namespace ZalleVik
{
    public class MainUILayer : UILayerStack
    {

        private static MainUILayer mInstance = null;

        private MainUILayer()
        {

        }

        private void Awake()
        {
            mInstance = this;
        }

        private void Destory()
        {
            mInstance = null;
        }

        public static MainUILayer Instance
        {
            get
            {
                return mInstance;
            }
        }


        public override void PushForm(Form f)
        {
            if (null != f && f.IsNeedSetLayer())
            {
                // Runs before base.PushForm so that Peek in SetLayer still returns the form being
                // covered.
                SetLayer(true);
            }

            base.PushForm(f);
        }

        public override Form PopForm()
        {
            Form ret = base.PopForm();

            if (null != ret && ret.IsNeedSetLayer())
            {
                // Runs after base.PopForm, so the form shown again is the one just revealed.
                SetLayer(false);
            }

            if (Hero.MyHero != null && Hero.MyHero.Controller != null)
                Hero.MyHero.Controller.m_TutorialComponent.CheckForm(false, true);

            return ret;
        }

        private void SetLayer(bool isPush)
        {
            if (Instance.StackComLayer.Count == 0)
            {
                return;
            }

            Form topForm = Instance.StackComLayer.Peek();

            topForm.ShowForm(!isPush && gameObject.layer == FormManager.Instance.ActiveLayerMask);
        }
    }
}
