/*
 * Plays queued ticker text one message at a time. The head of disStrs is the message on screen,
 * and later entries wait behind it. PushMessage starts playback only when the queue is empty. The
 * TextScroll's Disappear callback, wired in OnOpen, drops the finished head and then either starts
 * the next message or fades the form out. Update calls Form.SafeClose each frame while needClose
 * is set and clears the flag once that call succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ZalleVik;
//滚动新闻消息form,需要打包成prefab挂载到所有实际操作的layer下
public class ScrollingNewsForm : Form
{
    public TextScroll Ts;                                           //文本
    public UISprite us;                                             //消息背景
    private bool needClose = false;

    //当前正在播放的和待播放的消息队列
    private Queue<string> disStrs = new Queue<string>();
    
    protected override void Awake()
    {
        base.Awake();
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SCROLLTEXT;
    }

    protected override void OnOpen()
    {
        Ts.Appear = OnAppear;
        Ts.Disappear = OnDisappear;
        needClose = false;
    }

    protected override void Update()
    {
        if (!gameObject.activeSelf)
            return;

        if (needClose)
        {
            if (Form.SafeClose(FormType.FORM_TYPE_SCROLLTEXT))
            {
                needClose = false;
            }
        }
    }

    //放消息队列
    public void PushMessage(string str)
    {
        // Newlines become spaces so each message scrolls as a single line.
        str = str.Replace('\n', ' ');
        // An empty queue means nothing is scrolling, so this message starts at once. Otherwise
        // OnDisappear starts it later: pushing A then B shows A, and B waits behind it.
        if (disStrs.Count == 0)
        {
            Ts.PushString(str);
        }
        disStrs.Enqueue(str);

        TweenAlpha.Begin(gameObject, 0, 1);             //启用滚动消息

    }
    //当一个消息开始的时候
    void OnAppear()
    {
        TweenAlpha.Begin(gameObject, 0, 1);
    }
    //当一个消息结束的时候
    void OnDisappear()
    {
        if (disStrs.Count > 0)
        {
            disStrs.Dequeue();
        }
        if (disStrs.Count > 0)
        {
            Ts.PushString(disStrs.Peek());

        }
        else
        {
            TweenAlpha.Begin(gameObject, 1, 0);
        }
    }
}
