/*
 * Drives one message box button. SetPro stores its caption, callback and owning box, and
 * SetTimeDiff appends a countdown to the stored caption, so OK with 5 shows OK(5).
 */
using UnityEngine;

public class MessageButton : MonoBehaviour
{
    public UILabel mLabel;
    public Response mListener;

    private MessageBox mBox;
    private string mText = string.Empty;

    public void SetPro(string text, Response listener, MessageBox box)
    {
        mText = text;
        mListener = listener;
        mBox = box;
        if (mLabel == null)
        {
            // Falls back to a child label when none is assigned.
            mLabel = GetComponentInChildren<UILabel>();
        }
        if (mLabel != null)
        {
            mLabel.text = text;
        }
    }

    public void SetTimeDiff(uint timediff, bool isCancel)
    {
        if (mLabel != null)
        {
            mLabel.text = string.Format("{0}({1})", mText, timediff);
        }
    }

    void OnClick()
    {
        // The box closes before the callback runs, and the callback receives that box, which may
        // be null.
        if (mBox != null)
        {
            mBox.SafeClose();
        }
        if (mListener != null)
        {
            mListener(mBox);
        }
    }
}
