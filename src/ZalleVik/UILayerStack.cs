/*
 * Keeps the forms of one UI layer in a stack whose top is the form pushed last, and every way of
 * opening, replacing or closing a form ends in PushForm(Form) or PopForm. A push takes the form
 * out of the stack if it is already there, parents it under this object, calls SetDepth with its
 * stack position and Layer times 1000, opens it, and applies the layer's shown state and button
 * lock. A close undoes the lock, depth and back link. PushFormOne and PushFormSingle first look
 * for a form of the type already on the stack, and the Pop… methods pop until a type is on top or
 * the stack is empty. m_IsShow and m_IsLockButton persist so that forms pushed later get the same
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZalleVik
{
    public class UILayerStack : MonoBehaviour
    {
        /// <summary>
        /// Public, so other code can change it without the push and close steps. Peek is the form
        /// pushed last, and foreach walks from the top down.
        /// </summary>
        public Stack<Form> StackComLayer = new Stack<Form>();

        private int m_Layer = 0;
        private bool m_IsShow = true;
        private bool m_IsLockButton = false;

        /// <summary>
        /// Only the second SetDepth argument (Layer * 1000) uses this, so a change affects only
        /// forms pushed or closed afterwards.
        /// </summary>
        public int Layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        public Form PushForm(FormType formType)
        {
            string formName;
            FormRegister.Register();
            // An unregistered type is logged and gives null, and the stack is left untouched.
            if (!FormRegister.mapFormNameType.TryGetValue(formType, out formName))
            {
                Debuger.LogError("form type not registered: " + formType);
                return null;
            }
            return PushForm(formName);
        }

        public Form PushForm(string formName)
        {
            // A name that FormManager can't resolve is logged and gives null; otherwise the form
            // goes through PushForm(Form).
            Form form = FormManager.Instance.GetForm(formName, gameObject);
            if (form == null)
            {
                Debuger.LogError("form not found: " + formName);
                return null;
            }
            PushForm(form);
            return form;
        }

        public virtual void PushForm(Form f)
        {
            if (f == null)
            {
                return;
            }
            // A form already on the stack is taken out first, so it is never held twice and
            // pushing it again moves it to the top.
            if (StackComLayer.Contains(f))
            {
                RemoveFromStack(f);
            }

            f.baseLayerStack = this;
            // Reparenting happens only under another parent, so a form already here keeps its
            // scale; a moved form gets a localScale of one.
            if (f.transform.parent != transform)
            {
                f.transform.parent = transform;
                f.transform.localScale = Vector3.one;
            }
            // A form still holding a depth is first reset with the same call that CloseForm makes,
            // before it gets its new position.
            if (f.Depth != 0)
            {
                f.SetDepth(0, m_Layer * 1000);
            }
            // For example, Layer 2 with three forms already stacked gives SetDepth(4, 2000).
            f.SetDepth(StackComLayer.Count + 1, m_Layer * 1000);
            StackComLayer.Push(f);
            f.Open();
            // The form follows the layer's shown flag, so a form pushed while the layer is hidden
            // gets ShowForm(false).
            f.ShowForm(m_IsShow);
            // While the layer is locked, each new form's UIButtonMessage components are disabled
            // as well.
            if (m_IsLockButton)
            {
                LockButtons(f, true);
            }
        }

        public Form PushFormOne(FormType formType)
        {
            // GetFormFromStack searches from the top, so only the uppermost form of the type is
            // replaced. A form already on top is returned as it is; a lower one is removed, closed
            // and pushed anew by type.
            Form form = GetFormFromStack(formType);
            if (form != null)
            {
                // Peek can't fail here, because a form was found, so the stack isn't empty.
                if (StackComLayer.Peek() == form)
                {
                    return form;
                }
                RemoveFromStack(form);
                CloseForm(form);
            }
            return PushForm(formType);
        }

        public Form PushFormOne(string formName)
        {
            FormType formType;
            FormRegister.Register();
            // A registered name goes through the type overload. Otherwise the forms are matched by
            // GameObject name, and only the first match from the top is closed before
            // PushForm(string) opens one.
            if (FormRegister.mapFormNameStr.TryGetValue(formName, out formType))
            {
                return PushFormOne(formType);
            }
            foreach (Form item in StackComLayer)
            {
                if (item.gameObject.name == formName)
                {
                    if (StackComLayer.Peek() == item)
                    {
                        return item;
                    }
                    RemoveFromStack(item);
                    CloseForm(item);
                    // The loop must end here, because RemoveFromStack rebuilds the stack, and a
                    // Stack enumerator throws once its stack changes.
                    break;
                }
            }
            return PushForm(formName);
        }

        public Form PushFormSingle(FormType formType)
        {
            // Unlike PushFormOne, a form of the type that is already present is returned where it
            // is, even under other forms, and is not moved.
            Form form = GetFormFromStack(formType);
            if (form != null)
            {
                return form;
            }
            return PushForm(formType);
        }

        public Form SwitchForm(string formName)
        {
            // Every form is popped and closed first, so the new form ends up alone on the stack.
            ClearAllForms();
            return PushForm(formName);
        }

        public virtual Form PopForm()
        {
            // An empty stack gives null. Otherwise the popped form is returned already closed and
            // unlinked from this stack.
            if (StackComLayer.Count == 0)
            {
                return null;
            }
            Form form = StackComLayer.Pop();
            CloseForm(form);
            return form;
        }

        /// <summary>
        /// Touches only the form, not StackComLayer, so callers remove the form first. Unlocking
        /// here keeps a closed form from keeping disabled buttons.
        /// </summary>
        private void CloseForm(Form form)
        {
            if (form == null)
            {
                return;
            }
            if (m_IsLockButton)
            {
                LockButtons(form, false);
            }
            form.Close();
            form.SetDepth(0, m_Layer * 1000);
            form.baseLayerStack = null;
        }

        private void RemoveFromStack(Form form)
        {
            // ToArray lists the top first, so pushing back from the last index restores the order.
            // For example, A (bottom), B, C (top) gives [C, B, A], and removing B pushes A and
            // then C. Every occurrence of the form is dropped.
            Form[] forms = StackComLayer.ToArray();
            StackComLayer.Clear();
            for (int i = forms.Length - 1; i >= 0; i--)
            {
                if (forms[i] != form)
                {
                    StackComLayer.Push(forms[i]);
                }
            }
        }

        public Form TopForm()
        {
            return StackComLayer.Count > 0 ? StackComLayer.Peek() : null;
        }

        public int GetFormStackNum()
        {
            return StackComLayer.Count;
        }

        public Form GetFormFromStack(FormType formType)
        {
            // Searches from the top down, so the uppermost form of the type wins; null entries are
            // skipped.
            foreach (Form item in StackComLayer)
            {
                if (item != null && item.GetFormType() == formType)
                {
                    return item;
                }
            }
            return null;
        }

        public bool IsTopmostFormType(FormType formType)
        {
            Form top = TopForm();
            return top != null && top.GetFormType() == formType;
        }

        public bool IsTopmostFormInShowByType(FormType formType)
        {
            return IsTopmostFormType(formType) && TopForm().IsFormShow();
        }

        public void PopAllFormInShowUntilType(FormType formType)
        {
            // The form of the given type stays open on top. If no form of that type is on the
            // stack, every form is popped and closed.
            while (StackComLayer.Count > 0 && !IsTopmostFormType(formType))
            {
                PopForm();
            }
        }

        public void PopAllFormUntilType(FormType formType)
        {
            PopAllFormInShowUntilType(formType);
        }

        public void ClearFormUntilMain()
        {
            // When no main view form is on the stack, this empties it.
            PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
        }

        public void ClearAllForms()
        {
            while (StackComLayer.Count > 0)
            {
                PopForm();
            }
        }

        public void ReOpen()
        {
            Form[] forms = StackComLayer.ToArray();
            // Forms are reopened from the bottom up, in push order; the stack and depths stay as
            // they are.
            for (int i = forms.Length - 1; i >= 0; i--)
            {
                forms[i].ReOpen();
            }
        }

        public void ShowLayer(bool isShow)
        {
            m_IsShow = isShow;
            // Only the top form gets ShowForm; lower forms keep their state. The flag is kept for
            // forms pushed later.
            gameObject.layer = isShow ? FormManager.Instance.ActiveLayerMask : FormManager.Instance.unActiveLayerMask;
            Form top = TopForm();
            if (top != null)
            {
                top.ShowForm(isShow);
            }
        }

        public bool IsLayerShow()
        {
            return m_IsShow;
        }

        public void LockButtonMessage(bool isLock)
        {
            // The flag also makes PushForm lock and CloseForm unlock, so forms stay in step with
            // it.
            m_IsLockButton = isLock;
            foreach (Form item in StackComLayer)
            {
                LockButtons(item, isLock);
            }
        }

        private void LockButtons(Form form, bool isLock)
        {
            // Passing true includes inactive children, so buttons under hidden objects are also
            // switched.
            UIButtonMessage[] buttons = form.GetComponentsInChildren<UIButtonMessage>(true);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].enabled = !isLock;
            }
        }
    }
}
