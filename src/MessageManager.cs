/*
 * Builds message boxes as forms under MainUILayer. GetBox fetches a form by prefab name and resets
 * its param, data and close button. The PopMsgBox overloads fill the box with text and one or two
 * buttons and then push it onto MainUILayer, while CreateMsgBox fills it without pushing. Every
 * overload returns null when the form cannot be fetched or is not of the requested type.
 */
using UnityEngine;
using ZalleVik;

public class MessageManager
{
    private static MessageManager mInstance = new MessageManager();

    public static MessageManager Instance
    {
        get { return mInstance; }
    }

    private T GetBox<T>(string prefabName) where T : MessageBox
    {
        // The as-cast yields null when the prefab's form is not a T, and every later step then
        // skips the box.
        T box = FormManager.Instance.GetForm(prefabName, MainUILayer.Instance.gameObject) as T;
        if (box != null)
        {
            box.param = null;
            box.data = null;
            if (box.closeButton != null)
            {
                // Each box starts with its close button showing; only CreateMsgBox may hide it.
                NGUITools.SetActive(box.closeButton, true);
            }
        }
        return box;
    }

    private MessageBox Show(MessageBox box)
    {
        if (box != null)
        {
            MainUILayer.Instance.PushForm(box);
        }
        return box;
    }

    /// <summary>
    /// Returns the box without pushing it, so the caller decides when it appears; showClose sets
    /// the close button's visibility.
    /// </summary>
    public MessageBox CreateMsgBox(string des, string b1str, Response b1listener, bool showClose)
    {
        MessageBox box = GetBox<MessageBox>("MessageBox");
        if (box == null)
        {
            return null;
        }
        box.Construct(des, b1str, b1listener);
        if (box.closeButton != null)
        {
            NGUITools.SetActive(box.closeButton, showClose);
        }
        return box;
    }

    public MessageBox PopMsgBox(string des, string b1str, Response b1listener)
    {
        MessageBox box = GetBox<MessageBox>("MessageBox");
        if (box != null)
        {
            box.Construct(des, b1str, b1listener);
        }
        return Show(box);
    }

    public MessageBox PopMsgBox(string des, string b1str, Response b1listener, string b2str, Response b2listener = null)
    {
        MessageBox box = GetBox<MessageBox>("MessageBox");
        if (box != null)
        {
            box.Construct(des, b1str, b1listener, b2str, b2listener);
        }
        return Show(box);
    }

    public MessageBox PopMsgBox(string des, string b1str, Response b1listener, string b2str, Response b2listener, params object[] args)
    {
        MessageBox box = GetBox<MessageBox>("MessageBox");
        if (box != null)
        {
            box.Construct(des, b1str, b1listener, b2str, b2listener, args);
        }
        return Show(box);
    }

    /// <summary>
    /// Uses the separate MessageBoxHaveToggle prefab and returns the typed box, or null, after
    /// pushing it.
    /// </summary>
    public MessageBoxHaveToggle PopMsgBox(string des, string b1str, Response b1listener, string b2str, Response b2listener, string togStr, MessageBoxHaveToggle.ToggleResponse togListener, bool isTog)
    {
        MessageBoxHaveToggle box = GetBox<MessageBoxHaveToggle>("MessageBoxHaveToggle");
        if (box != null)
        {
            box.Construct(des, b1str, b1listener, b2str, b2listener);
            box.SetToggle(togStr, togListener, isTog);
        }
        Show(box);
        return box;
    }

    /// <summary>
    /// Gives the same result as the two-button PopMsgBox.
    /// </summary>
    public MessageBox PopMsgBoxStyleMap(string des, string b1str, Response b1listener, string b2str, Response b2listener)
    {
        return PopMsgBox(des, b1str, b1listener, b2str, b2listener);
    }
}
