/*
 * Builds the achievement screens from AchievementNewForm's data. A subtype slot takes the group at
 * its index within the selected achievement type. It gathers the matching achievement templates,
 * filters them by the selected sort type, sorts them and hands them to its grid. An achievement
 * slot reads the chain stored at its index in the form's achievement list and shows the first
 * unfinished step with its rewards, progress bar and a star per step; clicking it sends a claim
 * while the step is rewardable. The tip view queues newly earned achievements and shows them one
 * after another with a scale-in animation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using ZalleVik;

// 成就
public class AchievementSlot : UIItemSlot
{
    public UILabel achieveName;
    public UILabel lbldes;
    public UILabel rewardAttr;
    public UILabel rewardTitle;


    public UILabel lblstate;
    public UISlider progress;
    public UILabel lblrate;
    public GameObject star;
    public GameObject canGet;
    public UISprite bk;
    public UISprite designationBg;
    /// <summary>
    /// Set on each reset from the shown step's state; OnClickItem sends a claim only while it is
    /// true.
    /// </summary>
    bool canGetFlag;
    [HideInInspector]
    public int num;

    public List<UIItemData> lst;

    public Achievement nowData;

    public Achievement GetAchievementData()
    {
        return nowData;
    }
    protected override void OnReset()
    {
        nowData = null;
        // An index outside the form's list hides the slot and leaves nowData null.
        if (AchievementNewForm.Instance.m_lstAchiveMent.Count <= nIndex || nIndex < 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        lst = AchievementNewForm.Instance.m_lstAchiveMent[nIndex];
        num = 0;
        // Walks the chain in order and stops at the first step that is not finished. With states
        // Finished, Finished, Can_Reward, the count is 2 and the third step is shown.
        for (int i = 0; i < lst.Count; i++)
        {
            Achievement ac = lst[i] as Achievement;
            if (ac.state == AchievementData.FinishedState.Has_Finished)
            {
                num++;
            }
            else
            {
                nowData = ac;
                break;
            }
        }

        // When every step is finished, the last one is shown and all its stars light up.
        if (num == lst.Count)
        {
            nowData = lst[lst.Count - 1] as Achievement;
        }

        // 兼容成就数据错误，尽量让玩家把成就做完。
        if (nowData == null)
        {
            nowData = lst[0] as Achievement;
            num = 0;
        }
        achieveName.text = DataManager.GetStringLangById(nowData._proto.subclassid);
        lbldes.text = AchievementData.GetAchievementDesc(nowData);
        rewardAttr.text = AchievementData.GetAttrDesc(nowData);
        rewardTitle.text = AchievementData.GetTitleDesc(nowData);
        if (nowData.rewardtitleid != 0)
        {
            TitleItem ti;

            // The title icon is loaded only when the title template exists, yet the background is
            // shown in either case.
            if (TitleItem.mTemplateDict.TryGetValue(nowData.rewardtitleid, out ti))
            {
                DataManager.GetIconPath(ti.appearance, designationBg, false);
            }
            designationBg.gameObject.SetActive(true);
        }
        else
        {
            designationBg.gameObject.SetActive(false);
        }
        rewardTitle.gameObject.SetActive(rewardTitle.text != string.Empty);
        // Only Can_Reward shows the claim text in green with a faded background; any other state
        // shows the score text in grey.
        canGetFlag = nowData.state == AchievementData.FinishedState.Can_Reward;
        if (canGetFlag)
        {
            lblstate.text = DataManager.GetStringLangById(98335108);
            lblstate.color = new Color((12f / 255f), (122f / 255f), (10f / 255f));
            bk.alpha = 0.5f;
        }
        else
        {
            bk.alpha = 1f;
            lblstate.color = new Color(58f / 255f, 58f / 255f, 58f / 255f);
            lblstate.text = string.Format(DataManager.GetStringLangById(510000481), nowData.score);
        }

        lblrate.text = AchievementData.GetAchievementProgress(nowData, nowData._data != null ? nowData._data.num : 0);
        // The progress text is split at '/' and read as done over total, so "3/10" gives a slider
        // value of 0.3; an empty text hides the bar.
        if (lblrate.text != string.Empty)
        {
            progress.gameObject.SetActive(true);
            string[] tmp = lblrate.text.Split('/');
            progress.value = float.Parse(tmp[0]) / float.Parse(tmp[1]);
        }
        else
        {
            progress.gameObject.SetActive(false);
        }
        // Inactive children are included so that stars hidden by an earlier reset can be reused.
        // Stars past the chain length are hidden, and the first num stars use the lit sprite.
        UISprite[] sps = star.GetComponentsInChildren<UISprite>(true);

        for (int i = 0; i < sps.Length; i++)
        {
            if (i < lst.Count)
            {
                sps[i].gameObject.SetActive(true);
                if (i < num)
                {
                    sps[i].spriteName = "wuxing2";
                }
                else
                {
                    sps[i].spriteName = "wuxing";
                }
            }
            else
            {
                sps[i].gameObject.SetActive(false);
            }
        }
    }

    public override void OnClickItem()
    {
        if (canGetFlag)
            Hero.MyHero.GameServerSession.SendAchievementFinished(nowData.id);
    }
}

public class AchievementSubtypeSlot : UIItemSlot
{
    public UILabel title;
    public UIItemGrid achieveGrid;

    /// <summary>
    /// Orders by condition type, then condition extension, then condition number ascending, except
    /// that type 80 sorts its numbers descending. If either condition template is missing, the
    /// first argument is reported as the smaller.
    /// </summary>
    int SortAchievement(UIItemData data1, UIItemData data2)
    {
        Achievement a1 = data1 as Achievement;
        Achievement a2 = data2 as Achievement;
        AchievementProto proto1;
        AchievementProto proto2;

        if (!AchievementProto.mTemplateList.TryGetValue(a1.conditionid, out proto1))
            return -1;

        if (!AchievementProto.mTemplateList.TryGetValue(a2.conditionid, out proto2))
            return -1;

        if (proto1.conditiontype > proto2.conditiontype)
            return 1;

        if (proto1.conditiontype < proto2.conditiontype)
            return -1;

        if (proto1.conditionext > proto2.conditionext)
            return 1;

        if (proto1.conditionext < proto2.conditionext)
            return -1;

        if (proto1.conditiontype == 80 && proto2.conditiontype == 80)
        {
            if (a1.conditionnum < a2.conditionnum)
                return 1;
            else if (a1.conditionnum > a2.conditionnum)
                return -1;
            else
                return 0;
        }
        else
        {
            if (a1.conditionnum > a2.conditionnum)
                return 1;

            if (a1.conditionnum < a2.conditionnum)
                return -1;

            return 0;
        }


    }
    protected override void OnReset()
    {
        bool have = false;

        List<UIItemData> lst = new List<UIItemData>();
        // The groups of the selected type sit in a dictionary, so the slot walks its enumerator to
        // the group at nIndex. MoveNext runs before the count check, so index 0 stops on the first
        // group and index 2 on the third.
        Dictionary<uint, List<AchievementProto>>.Enumerator groupEnumerator = AchievementProto.achievementTypeDic[AchievementNewForm.Instance.selectAchievementType].GetEnumerator();
        for (int i = nIndex; groupEnumerator.MoveNext() && i > 0; i--);

        for (int k = 0; k < groupEnumerator.Current.Value.Count; k++)
        {
            AchievementProto proto = groupEnumerator.Current.Value[k];
            if (!have)
            {
                have = true;
                title.text = DataManager.GetStringLangById(proto.subclassid);
            }
            // Every achievement template is scanned for each condition in the group. A template is
            // kept when it points at that condition and has no day limit, and the attribute and
            // title sort types also drop entries without that kind of reward.
            foreach (var j in Achievement.mTemplateList)
            {
                if (j.Value.conditionid == proto.id && j.Value.limitDay == 0)
                {
                    //排除掉空成就
                    if (AchievementNewForm.Instance.SelectSortType == AchievementNewForm.AchievementSortType.ACHIEVEMENT_SORT_TYPE_ATTR && j.Value.rewardattrid == -1)
                        continue;
                    if (AchievementNewForm.Instance.SelectSortType == AchievementNewForm.AchievementSortType.ACHIEVEMENT_SORT_TYPE_TITLE && j.Value.rewardtitleid == 0)
                        continue;
                    lst.Add(j.Value);
                }
            }
        }
        groupEnumerator.Dispose();

        // A group with nothing left after filtering hides the slot.
        if (lst.Count <= 0)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            lst.Sort(SortAchievement);
            achieveGrid.DataProvider = lst;
        }
    }
}

public class AchievementTipView : Form
{
    public UILabel content;
    public UILabel contentNum;
    public UILabel title;
    /// <summary>
    /// Becomes true once the scale-in starts; Update times the display only while it is set.
    /// </summary>
    bool _bBegin = false;
    float _lastTime;
    public float m_alltime = 4f;
    /// <summary>
    /// Queue of pending tips; the entry at index 0 is the one on screen.
    /// </summary>
    List<Achievement> lData = new List<Achievement>();

    protected override void Awake()
    {
        content.text = string.Empty;
        base.Awake();
    }

    void OnEnable()
    {
        PlayAni();
    }

    /// <summary>
    /// Restarts the timer, makes the panel fully opaque and collapses the width to zero. After a
    /// 0.3 second wait, the width tweens back to full size over 0.3 seconds.
    /// </summary>
    void PlayAni()
    {
        _lastTime = RealTime.time;
        _bBegin = false;
        UIPanel f = this.gameObject.GetComponent<UIPanel>();
        if (f != null)
           f.alpha = 1;
        this.transform.localScale = new Vector3(0f, 1f, 1f);
        StartCoroutine(WaitForAinm());
    }


    IEnumerator WaitForAinm()
    {
        yield return new WaitForSeconds(0.3f);
        _bBegin = true;
        TweenScale.Begin(gameObject, 0.3f, Vector3.one);
    }

    protected override void Update()
    {
        base.Update();
        // _lastTime is taken before the 0.3 second wait, so with m_alltime at 4 each tip stays
        // about 4 seconds from the start of its animation. When time is up, the shown entry is
        // dropped. An empty queue then closes the form; otherwise the next entry is shown and
        // animated.
        if (_bBegin && ((RealTime.time - _lastTime) > m_alltime))
        {
            _bBegin = false;
            if (lData.Count > 0)
                lData.RemoveAt(0);
            
            if (lData.Count <= 0)
            {
                Form.SafeClose(FormType.FORM_TYPE_Achieve);
                gameObject.SetActive(false);
            }
            else
            {
                ShowAchievement(lData[0]);
                PlayAni();
            }
        }
    }

    void ShowAchievement(Achievement data)
    {
        content.text = AchievementData.GetAchievementDesc(data);
        contentNum.text = "+"+ data.score.ToString();
        title.text = DataManager.GetStringLangById(data._proto.subclassid);
    }

    public override bool IsNeedSetLayer()
    {
        // Base runs for its effects, but its result is discarded and this form reports false.
        base.IsNeedSetLayer();
        return false;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_Achieve;
    }

    public void ShowContent(Achievement achievement, bool red = false)
    {
        if(gameObject == null)
        {
            return;
        }

        if (content != null)
        {
            // The first queued achievement is shown at once. Activating a hidden object starts the
            // animation through OnEnable, while later achievements wait in the queue for Update.
            if (lData.Count == 0)
            {
                ShowAchievement(achievement);
                gameObject.SetActive(true);
            }
            lData.Add(achievement);

            // The colour is set on the label now on screen, even when the new achievement is only
            // queued.
            if(red)
            {
                content.color = Color.red;
            }
            else
            {
                content.color = Color.white;
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Closing drops any tips still waiting.
        if (lData != null && lData.Count > 0)
            lData.Clear();
    }
}

public class AchivementMainTypeSlot : UIItemSlot
{
    public UILabel name;
    public GameObject redPoint;
    protected override void OnReset()
    {
        base.OnReset();
        AchieveMenu p = GetItemData<AchieveMenu>();
        name.text = p.name;
        redPoint.SetActive(p.bred);
    }
}
