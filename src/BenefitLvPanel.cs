/*
 * Shows a level benefit for the hero's class, with its reward box in a grid and a status line.
 * OnReset runs PrepareData, which picks the benefit and fills the grid, then hides the panel if
 * none was found or calls ShowInfo. A click sends a claim request when the benefit is claimable,
 * and otherwise opens the first slot's tip. CenterOn, ScrollCenterOn and the two coroutines move
 * the scroll view onto slots in selectSlot, stepping through indices with wrap-around.
 */
using System.Collections;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class BenefitLvPanel : DirtyNode
{
    public UILabel lblStatu;
    public GameObject sfx_getReward;
    public UIItemGrid BenefitLvGrid;
    public UIScrollView mScrollView;

    private Hero.benefitinfo      benefitInfo;

    private GameItemSlot          nowSlot;

    private uint                  nowIndex;
    private uint                  itemCount;

    private UIItemSlot[]          selectSlot;
    public float                 itemRotateSpeed = 0.35f;
    public float                 itemRotateWaitTime = 1.0f;

    protected override void OnReset()
    {
        base.OnReset();

        PrepareData();
        if (benefitInfo == null)
        {
           this.gameObject.SetActive(false);
           return;
        }

        ShowInfo();
    }

    void PrepareData()
    {
        // benefitInfo is not cleared first; the loop stops at the first qualifying benefit that is
        // unclaimed, and otherwise benefitInfo keeps the last lookup's result or the previous
        // reset's value, so a claimed one makes ShowInfo hide the panel.
        foreach (var iter in BenefitDef.BenefitDefInfo.mTemplateList)
        {
            if (iter.Value.type == 1)
            {
                // need_class is a bit mask; 0 means every class, else any bit shared with the hero's class qualifies.
                if (iter.Value.need_class == 0 || (iter.Value.need_class & ((uint)Hero.MyHero.Class)) != 0)
                {
                    if (Hero.MyHero.m_benefits.TryGetValue(iter.Value.id, out benefitInfo))
                    {
                        if (benefitInfo.hadGet == false)
                        {
                            break;
                        }
                    }
                }
            }
        }

        if (benefitInfo != null)
        {
            // The list goes through ref and is assigned back, so the grid receives whatever
            // GetItemBoxDataById left in it.
            var list = this.BenefitLvGrid.DataProvider;
            DataManager.GetItemBoxDataById(ref list, benefitInfo.boxId);
            BenefitLvGrid.DataProvider = list;
        }
        else
        {
            BenefitLvGrid.DataProvider = null;
        }
    }

    void CenterOn(Transform target)
    {
        Vector3[] corners = mScrollView.panel.worldCorners;
        // Corners 0 and 2 are opposite corners, so their midpoint is the panel's world center;
        // both points are then taken into panel-local space.
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

        Transform pan = mScrollView.panel.cachedTransform;
        Vector3 targetLocal = pan.InverseTransformPoint(target.position);
        Vector3 centerLocal = pan.InverseTransformPoint(panelCenter);
        Vector3 delta = targetLocal - centerLocal;

        // Moving by -delta puts the target on the center: a target 30 units right of center moves
        // the transform 30 left, and clipOffset then grows by the movement actually applied, so
        // the clipped window stays put.
        Vector3 vt = pan.localPosition - delta;
        Transform trans = mScrollView.transform;
        Vector3 before = trans.localPosition;
        trans.localPosition = vt;
        Vector3 after = trans.localPosition;

        Vector2 cs = mScrollView.panel.clipOffset;
        cs.x -= (after.x - before.x);
        cs.y -= (after.y - before.y);
        mScrollView.panel.clipOffset = cs;
    }

    void ScrollCenterOn(Transform target)
    {
        Vector3[] corners = mScrollView.panel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

        Transform pan = mScrollView.panel.cachedTransform;
        Vector3 targetLocal = pan.InverseTransformPoint(target.position);
        Vector3 centerLocal = pan.InverseTransformPoint(panelCenter);
        Vector3 delta = targetLocal - centerLocal;

        // Same offset as CenterOn, but SpringPanel animates toward it at strength 5 instead of
        // jumping.
        SpringPanel.Begin(mScrollView.panel.cachedGameObject, pan.localPosition - delta, 5);
    }

    uint getProIndex(uint index)
    {
        // With itemCount 4, getProIndex(0) is 3 and getNextIndex(3) is 0; with itemCount 0,
        // getProIndex(0) underflows to uint.MaxValue.
        return index == 0 ? itemCount - 1 : index - 1;
    }

    uint getNextIndex(uint index)
    {
        return index + 1 >= itemCount ? 0 : index + 1;
    }

    System.Collections.IEnumerator ShowChangeFunction()
    {
        // Runs until the coroutine is stopped, advancing one slot and spring-scrolling to it every
        // itemRotateWaitTime seconds.
        while(true)
        {
            yield return new WaitForSeconds(itemRotateWaitTime);
            nowIndex = getNextIndex(nowIndex);
            ScrollCenterOn(selectSlot[nowIndex].transform);
        }
    }

    System.Collections.IEnumerator WaitForRotation(GameObject unOpen, GameObject hasOpen)
    {
        TweenRotation.Begin(unOpen, itemRotateSpeed, Quaternion.Euler(0f, 90f, 0f));
        yield return new WaitForSeconds(itemRotateSpeed);
        // Between the two half turns hasOpen is set to 90°, and the view snaps onto the next slot
        // at that moment before hasOpen turns back to 0°.
        hasOpen.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        CenterOn(selectSlot[getNextIndex(nowIndex)].transform);
        TweenRotation.Begin(hasOpen.gameObject, itemRotateSpeed, Quaternion.Euler(Vector3.zero));
    }

    void ShowInfo()
    {
        if (benefitInfo.hadGet)
        {
            lblStatu.text = DataManager.GetStringLangById(520000462u);
            this.gameObject.SetActive(false);
        }
        else if (benefitInfo.CanGet)
        {
            lblStatu.text = DataManager.GetStringLangById(520000461u);
            sfx_getReward.SetActive(true);
        }
        else
        {
            lblStatu.text = string.Format(DataManager.GetStringLangById(520000460u),benefitInfo.condition);
            sfx_getReward.SetActive(false);
        }
    }

    void OnClickItem()
    {
        // In every case other than a claimable, unclaimed benefit with a handler present, the
        // click falls through to the tip of the first slot, if the grid has any.
        if (Hero.MyHero.GameServerSession.m_BenefitHandler != null &&
            benefitInfo != null &&
            benefitInfo.CanGet &&
            !benefitInfo.hadGet)
        {
            Hero.MyHero.GameServerSession.m_BenefitHandler.SendGetBenefit(benefitInfo.Id);
        }
        else
        {
            //默认显示第一个道具的tips
            UIItemSlot[] slotList = BenefitLvGrid.GetComponentsInChildren<UIItemSlot>();
            if (slotList.Length > 0)
            {
                GameItemSlot gis = slotList[0] as GameItemSlot;
                gis.OnClickShowTip();
                return;
            }
        }
    }
}
