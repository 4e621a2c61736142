/*
 * Grid cell for one AttrRandPair entry. It shows the current value against the reference
 * attribute, a bar filled by their ratio, and a letter grade when the entry is open, or a level
 * message when it is not. The go button closes the help-strength form and follows openFrom.
 * Depending on typeNum2, openFrom is either a script of form steps run as a coroutine on AppGame
 * or an NPC id for auto-pathing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalleVik;
public class NewHelpFunctionTypeSlot : UIItemSlot
{
    public UISprite m_Icon;
    public UILabel m_Title;
    public UIProgressBar m_NowFightingBar;
    public UILabel m_NowFightingNum;

    public UISprite m_RateValue;        // 评级

    public UILabel m_RdFightingNum;
    public GameObject m_GoBtn;
    public UILabel m_NotOpen;


    AttrRandPair data;
    protected override void OnReset()
    {
        base.OnReset();

        data = GetItemData<AttrRandPair>();

        if (data != null)
        {
            DataManager.GetIconPath(data.nameId, m_Icon, false);

            m_Title.text = data.name;

            // Example: addValue 300 and attribute 1000 give 0.3, so the bar shows 0.3 and the
            // grade is score_c. Ratios above 1 fill the bar to 1. Each grade bound is inclusive at
            // the top: up to 0.2 is d, up to 0.4 c, up to 0.6 b, up to 0.8 a, and anything above
            // is s.
            float rateVal = (data.addValue * 1.0f) / (data.attribute * 1.0f);

            if (rateVal >= 1)
            {
                m_NowFightingBar.value = 1;
            }
            else
            {
                m_NowFightingBar.value = rateVal;
            }


            m_NowFightingNum.text = data.addValue.ToString();

            // Unopened entries hide the grade's parent object and format their message with
            // data.level.
            if (data.isadd)
            {
                m_GoBtn.SetActive(true);
                m_NotOpen.gameObject.SetActive(false);
                m_RateValue.gameObject.transform.parent.gameObject.SetActive(true);
                if (rateVal <= 0.2f)
                {
                    m_RateValue.spriteName = "score_d";
                }
                else if (rateVal <= 0.4f)
                {
                    m_RateValue.spriteName = "score_c";
                }
                else if (rateVal <= 0.6f)
                {
                    m_RateValue.spriteName = "score_b";
                }
                else if (rateVal <= 0.8f)
                {
                    m_RateValue.spriteName = "score_a";
                }
                else
                {
                    m_RateValue.spriteName = "score_s";
                }
            }
            else
            {
                m_GoBtn.SetActive(false);
                m_NotOpen.gameObject.SetActive(true);
                m_NotOpen.text = string.Format(DataManager.GetStringLangById(510000790), data.level);
                m_RateValue.gameObject.transform.parent.gameObject.SetActive(false);
            }


            m_RdFightingNum.text = data.attribute.ToString();
        }
    }

    void OnClickGo()
    {
        // When typeNum2 is 1, openFrom is run as a form script. When it is 2, openFrom is parsed
        // as a uint NPC id. Any other value only closes the form and plays the sound.
        if (data != null && data.openFrom != string.Empty)
        {
            Form.SafeClose(FormType.FORM_TYPE_HELP_STRENGTH);
            AudioController.Play("ui_45");
            if (data.typeNum2 == 1)
            {
                AppGame.Instance.StartCoroutine(OpenForm(data.openFrom));
            }
            else if (data.typeNum2 == 2)
            {
                Hero.MyHero.AutoWayToNpc(uint.Parse(data.openFrom), null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
            }
        }
    }

    IEnumerator OpenForm(string txt)
    {
        Form form = null;
        // Steps are separated by '|', and each step is a verb and an argument joined by '_'.
        // "w_Name" pushes form Name and remembers it. "c_Method" invokes Method on every Form
        // component under the last pushed form. "wait_ms" waits ms/1000 seconds. Example:
        // "w_Shop|wait_500|c_OnTab" pushes Shop, waits 0.5 s, then calls OnTab. A "c" step relies
        // on an earlier "w" step.
        string[] steps = txt.Split(new char[] { '|' });
        for (int i = 0; i < steps.Length; i++)
        {
            string[] step = steps[i].Split(new char[] { '_' });
            if (step[0].CompareTo("w") == 0)
            {
                form = MainUILayer.Instance.PushForm(step[1]);
            }
            else if (step[0].CompareTo("c") == 0)
            {
                Form[] subForms = form.gameObject.GetComponentsInChildren<Form>();
                for (int j = 0; j < subForms.Length; j++)
                {
                    subForms[j].Invoke(step[1], 0.0f);
                }
            }
            else if (step[0].CompareTo("wait") == 0)
            {
                yield return new WaitForSeconds(float.Parse(step[1]) / 1000.0f);
            }

            // The extra zero-second wait after every step keeps consecutive steps at least a frame
            // apart.
            yield return new WaitForSeconds(0.0f);
        }
    }
}
