/*
 * Buffers news text in a singleton queue. Each Update call forwards all buffered messages to the
 * scrolling form once resources are loaded, a main view exists and the loading form is not
 * topmost. Until then the messages stay queued.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;
//滚动新闻消息管理器,需要再update里进行更新
public class ScrollingNewsMgr
{
    private static ScrollingNewsMgr mInstance = new ScrollingNewsMgr();
    public static ScrollingNewsMgr Instance { get { return mInstance; } }

    private Queue<string> news = new Queue<string>();               //新闻消息存放队列

    //往滚动消息里放消息
    public void PushMsg(string msg)
    {
        news.Enqueue(msg);
    }

    //更新
    public void Update()
    {
        if (ResourceManager.Instance == null)
            return;
        //若全部资源已加载完毕的话,则播报消息
        if (ResourceManager.Instance.IsLoadFinish() && MainView.Instance != null && !MainUILayer.Instance.IsTopmostFormType(FormType.FORM_TYPE_LOADING))
        {
            // Copying to an array and then clearing hands every buffered message over in arrival
            // order.
            string[] array = news.ToArray();
            for (int i = 0; i < array.Length; i++)
            {

                ScrollingNewsForm form = HintUILayer.Instance.GetScrollingForm();
                form.PushMessage(array[i]);
            }
            news.Clear();
        }
    }
}
