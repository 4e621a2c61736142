/*
 * Draws one row of the star level-up grid from a CharacterStarPerLevelSlotData. A row with
 * nextStar set is the next-level row and shows its requirement; other rows are reached levels with
 * a progress bar against the template's range. If the row matches the form's selected part and
 * level, an effect plays for two seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

using System.Collections;

public class CharacterStarPerLevel : UIItemSlot
{
    public UILabel levelName;
    public UIProgressBar progress;
    public UILabel progressLabel;
    public GameObject finishedGO;

    public UILabel levelCondition;
    public GameObject MaxBg;

    public GameObject check;
    public GameObject gbSfx;
    public GameObject sfx_58106_tx;
    private static CharacterStarPerLevel m_Instance;
    public static CharacterStarPerLevel Instance { get { return m_Instance; } }

    protected override void Awake()
    {
        base.Awake();
        // Each slot overwrites the static in Awake, so Instance is the last slot awakened.
        m_Instance = this;
    }

    protected override void OnReset()
    {
        base.OnReset();
        CharacterStarPerLevelSlotData data = GetItemData<CharacterStarPerLevelSlotData>();

        // Hidden first so reused slots do not keep an effect from an earlier row.
        sfx_58106_tx.SetActive(false);

        if(data == null)
        {
            return;
        }

        // Selection matches on both partId and levelid, since level ids repeat across parts.
        if( CharacterStarForm.instance != null && CharacterStarForm.instance._selectCurrCharacterPerLevelSot != null&& CharacterStarForm.instance._selectCurrCharacterPerLevelSot.partId == data.partId && CharacterStarForm.instance._selectCurrCharacterPerLevelSot.levelid == data.levelid)
        {
            StartCoroutine(CloseSFX());
        }

        levelName.text = DataManager.GetStringLangById(data.currecntStar.nameid);
        if (data.nextStar != null)
        {
            NGUITools.SetActive(check, true);
            NGUITools.SetActive(progress.gameObject, false);
            NGUITools.SetActive(finishedGO, false);
            NGUITools.SetActive(MaxBg, false);
            NGUITools.SetActive(progressLabel.gameObject, false);
            NGUITools.SetActive(levelCondition.gameObject, true);
            levelName.color = new Color32(58, 58, 58, 255);
            // Level limit is checked before percent, so only the first unmet condition is shown;
            // the percent compares needpercent with the hero's stored percent for this part.
            if (Hero.MyHero.Level<data.nextStar.lvlimit)
            {
                levelCondition.text = string.Format(DataManager.GetStringLangById(30000005), data.currecntStar.lvlimit);
                levelCondition.color = Color.red;
            }
            else if (data.nextStar.needpercent > Hero.MyHero.m_CharacterStar.percent[data.partId])
            {
                levelCondition.text = string.Format(DataManager.GetStringLangById(520000573), data.nextStar.needpercent / 100);
                levelCondition.color = Color.red;
            }
            else
            {
                levelCondition.text = DataManager.GetStringLangById(520000574);
                levelCondition.color = new Color32(244, 120, 30, 255);
            }
        }
        else
        {
            NGUITools.SetActive(progress.gameObject, true);
            NGUITools.SetActive(progressLabel.gameObject, true);
            NGUITools.SetActive(levelCondition.gameObject, false);

            float lastProgress = progress.value;

            // Fraction of the template maximum: 6000 of 8000 gives 0.75.
            progress.value = data.currentPercent * 1.0f / (float)data.currecntStar.maxpercent;
                

            // Only an exact match with maxpercent counts as finished and shows green; otherwise
            // the label reads current(min-max), e.g. 6000, 5000, 8000 gives "60%(50%-80%)".
            if (data.currentPercent == data.currecntStar.maxpercent)
            {
                progress.value = 1;

                NGUITools.SetActive(check, false);
                NGUITools.SetActive(finishedGO, true);
                NGUITools.SetActive(MaxBg, true);
                levelName.color = new Color32(0, 127, 50, 255);
                progressLabel.text = String.Format("{0}%", data.currentPercent / 100);
                progressLabel.color = new Color32(0, 127, 50, 255);
            }
            else
            {
                NGUITools.SetActive(check, true);
                NGUITools.SetActive(finishedGO, false);
                NGUITools.SetActive(MaxBg, false);
                levelName.color = new Color32(58, 58, 58, 255);
                progressLabel.text = String.Format("{0}%({1}%-{2}%)", data.currentPercent / 100, data.currecntStar.minpercent / 100, data.currecntStar.maxpercent / 100);
                progressLabel.color = new Color32(58, 58, 58, 255);
            }

        }

    }
    public IEnumerator CloseSFX()
    {
        // Effect is shown, then hidden after two seconds; stopping the coroutine early leaves it
        // visible.
        sfx_58106_tx.SetActive(true);
        yield return new WaitForSeconds(2f);
        sfx_58106_tx.SetActive(false);
    }

}
