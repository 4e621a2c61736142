/*
 * Shows a class's name, description and three stat bars from its HeroCreateInfo template; an
 * unknown class id leaves the form unchanged.
 */
using UnityEngine;
using ZalleVik;

public class DutyInfoView : Form
{
    public UILabel lblName;
    public UILabel lblDesc;
    public UISlider attrHurt;
    public UISlider attrDistance;
    public UISlider attrLive;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_DutyInfo;
    }

    public void ShowDATA(uint classId)
    {
        HeroCreateInfo info;
        if (!HeroCreateInfo.mTemplateList.TryGetValue(classId, out info))
        {
            return;
        }
        lblName.text = info.name;
        lblDesc.text = DataManager.GetStringLangById(info.des);
        // Template stats are scaled so that 10000 fills a slider, as in RoleCreatorView.
        attrHurt.value = Mathf.Clamp01(info.damage / 10000.0f);
        attrDistance.value = Mathf.Clamp01(info.distance / 10000.0f);
        attrLive.value = Mathf.Clamp01(info.survival / 10000.0f);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
