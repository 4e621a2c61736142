/*
 * Fills one player card with combat power, gang name and flag, and class name and icon.
 * ShowNowInfo reads the local hero. The two ShowEnemyInfo overloads read an opponent either from a
 * ranking entry's data and str arrays or from an AsyncSmash record. In every case, the gang
 * label's parent is hidden when there is no gang name, which removes the whole gang row.
 */
using UnityEngine;
using ZalleVik;

public class ShowPlayerInfo : MonoBehaviour {

    public UILabel m_Fight;

    public UILabel m_GangName;
    public UISprite m_GangSprite;

    public UILabel m_ClassName;
    public UISprite m_ClassSprite;
    /// <summary>
    /// 显示自己的附加信息
    /// </summary>
	public void ShowNowInfo()
    {
        m_Fight.text =Hero.MyHero.m_Fighting.ToString();
        // A null or empty gang name hides the row; otherwise the flag icon comes from the hero's
        // gang info.
        if (Hero.MyHero.GangName == null || Hero.MyHero.GangName == string.Empty)
        {
            m_GangName.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_GangName.gameObject.transform.parent.gameObject.SetActive(true);
            m_GangName.text = Hero.MyHero.GangName.ToString();
            DataManager.SetGangIconByIndex(Hero.MyHero.m_gang.m_gangInfo.gangicon, m_GangSprite);
        }
        m_ClassName.text = DataManager.GetPlayerClassById((uint)Hero.MyHero.Class);
        UnityHelper.SetClassByIcon(Hero.MyHero.Class, m_ClassSprite);
    }

    public void ShowEnemyInfo(FightRandItem temp)
    {
        // For a ranking entry, data[5] fills the fight label, data[2] gives the class, data[6]
        // gives the flag number and str[1] gives the gang name.
        m_Fight.text = string.Format(temp.rankItem.data[5].ToString());
        if (temp.rankItem.str[1] == string.Empty)
        {
            m_GangName.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_GangName.gameObject.transform.parent.gameObject.SetActive(true);
            m_GangName.text = temp.rankItem.str[1].ToString();
        }
        m_ClassName.text = DataManager.GetPlayerClassById(temp.rankItem.data[2]);
        // The flag sprite is set even when the gang row is hidden; a value of 3, for example,
        // selects GangFlagIcon_3.
        m_GangSprite.spriteName = string.Format("GangFlagIcon_{0}", temp.rankItem.data[6]);
        UnityHelper.SetClassByIcon((PlayerClass)temp.rankItem.data[2], m_ClassSprite);
    }

    public void ShowEnemyInfo(Hero.AsyncSmash asyncSmash)
    {
        m_Fight.text = asyncSmash.arenaenemyfight.ToString();
        if (asyncSmash.arenaenemygangName == string.Empty)
        {    
            m_GangName.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_GangName.gameObject.transform.parent.gameObject.SetActive(true);
            m_GangName.text = asyncSmash.arenaenemygangName;
        }
        m_ClassName.text = DataManager.GetPlayerClassById(asyncSmash.arenaenemyclass);
        m_GangSprite.spriteName = string.Format("GangFlagIcon_{0}", asyncSmash.arenaenemygangSprite);
        UnityHelper.SetClassByIcon((PlayerClass)asyncSmash.arenaenemyclass, m_ClassSprite);
    }
}
