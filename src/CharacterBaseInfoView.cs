/*
 * A table view that shows the hero's status details: PK value, gang name, title name and VIP
 * level. Where no data exists, each of these uses the language string 400000193 as a fallback.
 * Several labels are always cleared to empty or always given that fallback. The view refreshes on
 * reset and marks itself dirty on head-show change events. Its attribute-change handler is
 * attached in Awake and detached in OnDestroy, so it follows the object's lifetime rather than
 * open and close.
 */
using UnityEngine;
using ZalleVik;

public class CharacterBaseInfoView : TableForm 
{
    public UILabel lbl_pkvalue;
    public UILabel lbl_scorevalue;
    public UILabel lbl_charm_point;
    public UILabel lbl_gang_name;
    public UILabel lbl_biggang_name;
    public UILabel lbl_spouse_name;
    public UILabel lbl_title_name;
    public UILabel lbl_realm_name;
    public UILabel lbl_viplevel;
    public UILabel lbl_pk_honor;

    protected override void Awake()
    {
        base.Awake();
        Hero.MyHero.onAttrDataChanged += myOnSelfAtrDataChanged;
    }

    void OnDestroy()
    {
        Hero.MyHero.onAttrDataChanged -= myOnSelfAtrDataChanged;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnOpen()
    {
        base.OnOpen();

    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCharacterBaseInfo();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.CHANGE_HEAD_SHOW)
        {
            Dirty();
        }
    }

    private void RefreshCharacterBaseInfo()
    {
        // The PK value is stored as a float, and Mathf.RoundToInt rounds halves to the even
        // number, so 2.5 shows as 2 and 3.5 as 4.
        lbl_pkvalue.text = Mathf.RoundToInt(Hero.MyHero.GetF32Value((uint)HERO_VALUE_INDEX.HERO_VALUE_PK_VALUE)).ToString();
        lbl_scorevalue.text = string.Empty;

        // The fallback text is used when the hero has no gang or when the gang has no info object
        // yet.
        if (Hero.MyHero != null && Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_gangInfo!=null)
        {
                lbl_gang_name.text = Hero.MyHero.m_gang.m_gangInfo.name;
        }
        else
        {
            lbl_gang_name.text = DataManager.GetStringLangById(400000193);
        }

        lbl_biggang_name.text = DataManager.GetStringLangById(400000193);
        lbl_spouse_name.text = DataManager.GetStringLangById(400000193);

        TitleItem entry;
        // A title id that is missing from the template table, including id 0 if it isn't listed,
        // shows the fallback string.
        if (TitleItem.mTemplateDict.TryGetValue(Hero.MyHero.m_currtitle, out entry))
        {
            lbl_title_name.text = entry.designationname;
        }
        else
        {
            lbl_title_name.text = DataManager.GetStringLangById(400000193);
        }

        lbl_realm_name.text = DataManager.GetStringLangById(400000193);

        
        lbl_viplevel.text = ((int)Hero.MyHero.VipLevel).ToString ();

        lbl_charm_point.text = string.Empty;
        lbl_pk_honor.text = string.Empty;

    }

    void myOnSelfAtrDataChanged(uint attrId)
    {
     
    }

    void OnClickChangeTitle()
    {

        // The title view is pushed by its form name rather than by a FormType.
        MainUILayer.Instance.PushForm("TitleView");
    }

}
