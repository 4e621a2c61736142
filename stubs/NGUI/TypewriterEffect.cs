// Stand-in for NGUI: TypewriterEffect, which types its label's text out, charsPerSecond characters a second of frame
// time (tags such as [ff0000] appear whole). OnReset starts again: with true it takes the label's text now and blanks
// the label, with false it takes the text on the next frame (after the caller has set it). ShowAll shows the rest at once.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText;
    int mOffset;
    float mPending;
    bool mFinished;

    public void OnReset(bool takeTextNow)
    {
        mFullText = null;
        mOffset = 0;
        mPending = 0f;
        mFinished = false;
        if (takeTextNow) TakeText();
        enabled = true;
    }

    void TakeText()
    {
        mLabel = GetComponent<UILabel>();
        if (mLabel == null) return;
        mFullText = mLabel.text;
        mOffset = 0;
        mLabel.text = "";
    }

    protected virtual void Update()
    {
        if (mFinished) return;
        if (mFullText == null)
        {
            TakeText();
            if (mFullText == null) return;
        }
        mPending += Time.deltaTime * charsPerSecond;
        for (; mPending >= 1f && mOffset < mFullText.Length; mPending -= 1f)
        {
            for (int len = NGUIText.ParseSymbol(mFullText, mOffset); len > 0; len = NGUIText.ParseSymbol(mFullText, mOffset)) mOffset += len;
            if (mOffset < mFullText.Length) mOffset++;
        }
        mLabel.text = mFullText.Substring(0, Mathf.Min(mOffset, mFullText.Length));
        if (mOffset >= mFullText.Length) Finish();
    }

    public void ShowAll()
    {
        if (mFinished) return;
        if (mFullText == null) TakeText();
        if (mFullText == null) return;
        mOffset = mFullText.Length;
        mLabel.text = mFullText;
        Finish();
    }

    void Finish()
    {
        mFinished = true;
        EventDelegate.Execute(onFinished);
    }
}
