/*
 * Scrolls text labels horizontally from StartPointX toward EndPointX, reusing a pool of labels
 * cloned from LabelTemplate. Each pushed string starts behind the trailing edge of the labels
 * already moving, so a new label does not overlap them. A TweenPosition moves it at SliderSpeed.
 * Update hides a label once its tween is finished and raises Disappear whenever no label is
 * active. PushString raises Appear only when the scroller was idle. TweenValue is a small tween
 * that interpolates a single float.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 文字飘散控件
/// </summary>
public class TextScroll : ZalleVik.DirtyNode {

    public delegate void HandlerAppear();
    public delegate void HandlerDisappear();

    public UILabel LabelTemplate;
    /// <summary>
    /// 文字生成时会调用,适合播放提示动画或音效
    /// </summary>
    public HandlerAppear Appear;
    /// <summary>
    /// 文字走完时会调用
    /// </summary>
    public HandlerAppear Disappear;
    /// <summary>
    /// Local x positions: labels start near StartPointX and end once their right edge reaches
    /// EndPointX.
    /// </summary>
    public float StartPointX = 100.0f;
    public float EndPointX = -100.0f;
    /// <summary>
    /// 飘动速度
    /// </summary> 
    public float SliderSpeed = 10.0f;
    /// <summary>
    /// 多个文字之前的间隔
    /// </summary>
    public float Spacing = 40.0f;

    /// <summary>
    /// The label pool. An inactive label is free for reuse, and a label is never removed from the
    /// list.
    /// </summary>
    private List<UILabel> mLabels;

    public TextScroll() {
        mLabels = new List<UILabel>();
    }

    /// <summary>
    /// 压入文字并开始飘动
    /// </summary>
    /// <param name="str"></param>
    public void PushString(string str) {
        // Appear is raised only when no label was active before the new one, which means the
        // scroller was idle.
        bool isExistActiveText = IsExistActiveText();
        GenerateElementHere(str);

        if (!isExistActiveText && Appear != null)
        { 
            Appear.Invoke();
        }
    }

    /// <summary>
    /// unity回调函数
    /// </summary>
    protected override void Update()
    {
        base.Update();
        for (int i = 0; i < mLabels.Count; i++)
        {
            UILabel label = mLabels[i];
            if (label != null && label.gameObject.activeSelf)
            {
                TweenPosition tweenPositionPtr = label.gameObject.GetComponent<TweenPosition>();
                // A label whose tween has finished, and so is disabled or missing, counts as done
                // and is deactivated so GenerateElementHere can reuse it.
                if (tweenPositionPtr == null || tweenPositionPtr.enabled == false)
                {
                    NGUITools.SetActive(label.gameObject, false);
                }
            } 
        }

        // This check runs every frame, so Disappear is raised on every Update while no label is
        // active, and not only once.
        bool isExistActiveText = IsExistActiveText();
        if(!isExistActiveText && Disappear != null)
        {
            Disappear.Invoke();
        }
    }

    /// <summary>
    /// 查询已经飘出去的应有坐标里右面速度更快的文本的后置x坐标
    /// 因为在长飘条中,右面的文本速度更快,有可能超过左面的文本,则如果直接
    /// 镜像生成文本,生成的文本会像他超过的文本飘动,观感不好,所以做此函数兼容.
    /// </summary>
    /// <returns></returns>
    private float QueryBackPointX() {
        // Starts from StartPointX and moves right past the right edge of any active label. The
        // Spacing gap is added to the result.
        float backPointX = StartPointX;
        foreach(var itrLabel in mLabels) {
            if (itrLabel.gameObject.activeSelf) {
                // UpdateNGUIText loads this label's settings into NGUIText before measuring, so
                // CalculatePrintedSize measures with the right font.
                itrLabel.UpdateNGUIText();
                float childSizeX = GetLocalW(itrLabel.text);
                float test = itrLabel.gameObject.transform.localPosition.x + childSizeX;
                if (backPointX < test)
                {
                    backPointX = test;
                }
            }
        }
        // Example: StartPointX 100, an active label at x 80 with width 60 gives an edge of 140, so
        // the new label starts at 140 + 40 = 180.
        return backPointX + Spacing;
    }
    
    /// <summary>
    /// 生成、初始化文本控件
    /// </summary>
    /// <param name="str"></param>
    private void GenerateElementHere(string str) {
        
        UILabel label = null;
        
        // The start point is computed before a pooled label is reactivated, so the label being
        // reused does not push its own start position back.
        float sPoint = QueryBackPointX();
        
        foreach (var itrLabel in mLabels) {
            if (!itrLabel.gameObject.activeSelf) {
                label = itrLabel;
                break;
            }
        }
        if (label == null)
        {
            label = NGUITools.AddChild(gameObject, LabelTemplate.gameObject).GetComponent<UILabel>();
            mLabels.Add(label);
        }

        NGUITools.SetActive(label.gameObject, true);
        label.text = str;
        label.UpdateNGUIText();

        float localW = GetLocalW(label.text);

        // The end point is shifted left by the text width, so the whole label leaves past
        // EndPointX before the tween stops.
        float ePoint = EndPointX - localW;

        label.gameObject.transform.localPosition = new Vector3(sPoint, 0f, 0f);

        // The duration is distance divided by speed, so every label moves at SliderSpeed units per
        // second. Example: 180 to -150 at 10 gives 33 seconds.
        TweenPosition.Begin(label.gameObject, Mathf.Abs(sPoint - ePoint) / SliderSpeed, new Vector3(ePoint, 0f, 0f));
    }
    
    /// <summary>
    /// 查询文字控件中是否存在活动状态的文本
    /// </summary>
    /// <returns></returns>
    private bool IsExistActiveText()
    {
        bool isExistActiveText = false;
        foreach (UILabel label in mLabels)
        {
            if (label.gameObject.activeSelf)
            {
                isExistActiveText = true;
                break;
            }
        }
        return isExistActiveText;
    }
    
    #region NGUI工具

    /// <summary>
    /// Uses NGUIText's current settings, so the caller must call UpdateNGUIText on the label first.
    /// </summary>
    private float GetLocalW(string str) {
        Vector2 v2 = NGUIText.CalculatePrintedSize(str);
        return v2.x;
    }

    #endregion
}
/// <summary>
/// 模仿TweenPosition,专为飘散文本控件做的内部使用的补间控件
/// </summary>
public class TweenValue : UITweener
{
    [Range(0f, 1f)]
    public float from = 1f;
    [Range(0f, 1f)]
    public float to = 1f;

    private float mValue;

    public float value
    {
        get
        {
            return this.mValue;
        }
        set
        {
            this.mValue = value;
        }
    }

    public static TweenValue Begin(GameObject go, float duration, float value)
    {
        // The tween starts from the current value. Example: with value 0.2, Begin(go, 2, 1) lerps
        // from 0.2 to 1 over two seconds.
        TweenValue result = UITweener.Begin<TweenValue>(go, duration);
        result.from = result.value;
        result.to = value;
        // A zero or negative duration jumps straight to the target value and disables the tween
        // instead of animating.
        if (duration <= 0f)
        {
            result.Sample(1f, true);
            result.enabled = false;
        }
        return result;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        this.value = Mathf.Lerp(this.from, this.to, factor);
    }
}
