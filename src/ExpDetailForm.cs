/*
 * Shows an elapsed-time readout and a tiered detail list. OnOpen seeds the running second count
 * from a hero value read as milliseconds. Each Update adds frame time to that count and formats
 * it, then rereads the same value to choose which of tiers 0 to 2 SetLabelColor highlights. The
 * labels and their select and unselect objects are indexed in parallel.
 */
using ZalleVik;
using UnityEngine;
public class ExpDetailForm : TableForm
{
    private static ExpDetailForm mInstance = null;
    public UILabel[] strs;
    public UILabel showTime;
    public UILabel[] detail;
    public GameObject[] unselectObjs;
    public GameObject[] selectObjs;
    private float allsec;
    private uint idx = 520000594;
    public static ExpDetailForm Instance
    {
        get { return mInstance; }
    }
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
        showTime.text = TimeToString();
        // This is the same millisecond value OnOpen reads, scaled to hours. For example, 5,400,000
        // gives 1.5, which selects tier 1; exactly 3 hours or more selects tier 2.
        float ver = Hero.MyHero.selfValueMaskObject.GetI32Value(4) / 3600000f;
        if (ver < 1)
            SetLabelColor(0);
        else if (ver < 3)
            SetLabelColor(1);
        else
            SetLabelColor(2);
    }

    private string TimeToString()
    {
        allsec += UnityEngine.Time.deltaTime;
        // The count is truncated to whole seconds first. For example, 7,250 seconds gives 2 hours,
        // 0 minutes and 50 seconds, shown as 02:00:50. Past 99 hours, D2 simply prints more
        // digits.
        int hours = ((int)allsec) / 3600;
        int minites = ((int)allsec % 3600) / 60;
        int second = ((int)allsec) % 60;
        return string.Format(DataManager.GetStringLangById(520000593) + "      " + "{0:D2}:{1:D2}:{2:D2}", hours, minites, second);
    }
    
    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// Highlights only the index matching selectedIndex and greys the rest. The detail, selectObjs and
    /// unselectObjs arrays must be the same length. Text ids run from idx upward, one per tier.
    /// </summary>
    private void SetLabelColor(int selectedIndex)
    {
        for (uint i = 0; i < detail.Length; i++)
        {
            if (i == selectedIndex)
            {
                detail[i].text = "[7994C1FF]" + DataManager.GetStringLangById(idx + i) + "[-]";
                selectObjs[i].SetActive(true);
                unselectObjs[i].SetActive(false);
            }
            else
            {
                detail[i].text = "[3A3A3AFF]" + DataManager.GetStringLangById(idx + i) + "[-]";
                selectObjs[i].SetActive(false);
                unselectObjs[i].SetActive(true);
            }
        }
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        strs[0].text = DataManager.GetStringLangById(520000592);
        strs[1].text = DataManager.GetStringLangById(510000002);
        // The integer division runs before the assignment, so leftover milliseconds are dropped
        // before Update starts adding frame time.
        allsec = Hero.MyHero.selfValueMaskObject.GetI32Value(4) / 1000;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EXP_DETAIL;
    }


    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EXP_DETAIL);
    }
}
