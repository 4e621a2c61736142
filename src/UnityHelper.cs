/*
 * Static helpers for a Unity/NGUI game client. They cover scene-hierarchy searches, button and
 * sprite state, server-time conversion, module gating and schedule text, time and number
 * formatting, zlib compression and a call-chain string. Every time helper converts Unix seconds
 * through ConvertIntDatetime, which adds them to an epoch shifted into the server's time zone and
 * cached in m_TimeZoneDataTime on first use; most then compare against Hero.MyHero.GameServerTime.
 * Schedule methods share one model from Struct_ModuleConfig: parallel startOpenTime/endCloseTime
 * lists of hour.minute floats (20.30 is 20:30) plus a week bitmask. GetNextTime chooses the window
 * and a weekday scan chooses the day. The gating checks build on this and pop localized hints
 * through HintUILayer.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using ComponentAce.Compression.Libs.zlib;
public class UnityHelper
{
	/// <summary>
	/// Channel values are written as 0–255 byte values divided by 255, because Unity's Color takes
	/// components in the 0–1 range; for example 220/255 is about 0.863.
	/// </summary>
	public static Color ColorViolet=new Color (220f/255f, 0, 1);
    public static Color m_colorHui = new Color(70.0f / 255.0f, 81.0f / 255.0f, 89.0f / 255.0f);
    public static Color m_colorHuiTop = new Color(156.0f / 255.0f, 163.0f / 255.0f, 163.0f / 255.0f);
    public static Color m_colorHuiBot = new Color(277.0f / 255.0f, 233.0f / 255.0f, 233.0f / 255.0f);
    public static Color m_colorBtnOn = new Color(128.0f / 255.0F, 232.0f / 255.0F, 1.0f);
    public static Color m_colorBtnBlue = new Color(19.0f / 255.0F, 70.0f / 255.0F, 128.0f / 255.0f);

    /// <summary>
    /// Seconds in one day, 24 × 3600 = 86400; the remaining-time formatters divide by it to get
    /// whole days.
    /// </summary>
    private const uint DaySecond = 24 * 3600;
    /// <summary>
    /// Caches the Unix epoch expressed in the server's time zone. DateTime.MaxValue marks it as not
    /// yet computed; GetTimeZoneDateTime fills it on first use, and every timestamp conversion
    /// after that reuses the same value.
    /// </summary>
    public static DateTime m_TimeZoneDataTime = DateTime.MaxValue;
    /// <summary>
    /// When true, CheckCanEnter(int) returns true before looking up the module config, bypassing
    /// the level, quest, gang and team checks; no other gating method here reads it.
    /// </summary>
    public static bool m_OpenAll = false;

    public UnityHelper()
    {
        
    }

    /// <summary>
    /// Counts how many right shifts bring the value down to 1, which gives the bit position of a
    /// single-bit flag: 8 (binary 1000) shifts three times and returns 3, and 1 returns 0. With
    /// several bits set the result is the position of the highest one, so 6 returns 2. The value
    /// must be positive, since the loop only stops at exactly 1.
    /// </summary>
    public static int EnumFlagToIndex(int enumValue)
    {
        int digit=0;
        while(enumValue!=1)
        {
            digit++;
            enumValue>>=1;
        }
        return digit;
    }

	/// <summary>
	/// Recursing sets activeSelf on every descendant as well as on go, so each object's own flag
	/// ends up equal to active rather than only the root's. The parent is set first, then each
	/// child subtree in index order.
	/// </summary>
	public static void SetActive(GameObject go, bool active)
    {
        go.SetActive(active);
        for (int i = 0, imax = go.transform.childCount; i < imax;++i )
        {
            Transform child = go.transform.GetChild(i);
            SetActive(child.gameObject, active);
        }
    }


    public static void printMemory()
    {
    
    }

	/// <summary>
	/// Depth-first search of root's descendants; root itself is not tested. Each child is compared
	/// first, then its subtree is searched before the next sibling, and the first hit wins. A child
	/// matches on an exact name or, when contain is true, when its name contains the given text.
	/// </summary>
	public static GameObject FindContain(GameObject root, string name, bool contain= false) 
    {
        GameObject go = null;

        GameObject childGo = null;
        for (int i = 0; i < root.transform.childCount; ++i)
        {
            childGo =root.transform.GetChild(i).gameObject;
            if (string.Equals(childGo.name, name)
                || (contain && childGo.name.Contains(name)))
            {
                go = childGo;
                break;
            }

            childGo = FindContain(childGo, name);
            if (childGo != null)
            {
                go = childGo;
                break;
            }
        }
        return go;
	}

    /// <summary>
    /// Depth-first search under root that accepts either the exact name or name followed by
    /// "(Clone)", the suffix Unity gives instantiated copies, so instances are found by their
    /// prefab name. When filt is given, a child whose name contains filt can still match itself,
    /// but its subtree is not searched. A null root returns null.
    /// </summary>
    public static GameObject Find(GameObject root, string name, string filt = null)
    {
        GameObject go = null;
        if (root == null)
            return null; 
        GameObject childGo = null;
        for (int i = 0; i < root.transform.childCount;++i )
		{
            childGo = root.transform.GetChild(i).gameObject;
            if (childGo.name == name || childGo.name ==name+ "(Clone)")
            {
                go= childGo;
                break;
                
            }
            if (filt == null || !childGo.name .Contains(filt))
            {
                childGo = Find(childGo,name,filt);
                if (childGo != null)
                {
                    go = childGo;
                    break;
                }
            }
		}
        return go;
    }

    /// <summary>
    /// Collects every match, not just the first. The list doubles as a breadth-first queue: index i
    /// walks forward while children are appended at the end, so root itself is tested and results
    /// come out level by level. If both a child and a grandchild carry the name, the child comes
    /// first. Returns an empty list, never null.
    /// </summary>
    public static List<GameObject> FindAll(GameObject root, string name)
    {
        List<GameObject> goList = new List<GameObject>();
        
        if (root == null)
            return goList ; 

        List<Transform> queue = new List<Transform>();
        queue.Add(root.transform);
        for (int i = 0; i < queue.Count; ++i)
        {
            Transform transform = queue[i];
            if (transform.name == name || transform.name == name + "(Clone)")
            {
                goList.Add(queue[i].gameObject);
            }
            for (int j = 0; j < transform.childCount;j++)
            {
                queue.Add(transform.GetChild(j));
            }
        }
            

        return goList;
    }

    /// <summary>
    /// Depth-first like Find(root, name, filt). When isContainNotActive is false, a child whose
    /// activeSelf is off is skipped together with its whole subtree. Only activeSelf is looked at,
    /// not activeInHierarchy.
    /// </summary>
    public static GameObject Find(GameObject root, string name, bool isContainNotActive)
    {
        if (root == null)
            return null; 
        GameObject go = null;
        GameObject childGo = null;
        for (int i = 0; i < root.transform.childCount; ++i)
        {
            childGo = root.transform.GetChild(i).gameObject;
            if (!childGo.activeSelf && !isContainNotActive) {
                continue;
            }

            if (childGo.name == name || childGo.name == name + "(Clone)")
            {
                go = childGo;
                break;
            }

            childGo = Find(childGo, name, isContainNotActive);
            if (childGo != null)
            {
                go = childGo;
                break;
            }
        }
        if (go != null && !isContainNotActive && !go.activeSelf)
        {
            go = null;
        }
        return go;
    }

    /// <summary>
    /// Breadth-first search that also tests root and returns the shallowest object named name or
    /// name + "(Clone)". Activity does not steer the search; only the object found first is checked
    /// afterwards. If that object is inactive while isContainNotActive is false, the method returns
    /// null without looking for another match. root must not be null.
    /// </summary>
    public static GameObject FindObj(GameObject root, string name, bool isContainNotActive)
    {
        List<Transform> queue = new List<Transform>();
        queue.Add(root.transform);
        int i = 0; 
        Transform t;
        GameObject go = null;
        while (i < queue.Count)
        {
            t = queue[i];
            ++i;
            if (t.name == name || t.name == name + "(Clone)" )
            {
                go = t.gameObject;
                break;
            }

            for (int n = 0; n < t.childCount;n++ )
            {
                queue.Add(t.GetChild(n));
            }
        }

        if (go != null && !isContainNotActive && !go.activeSelf)
        {
            go = null;
        }
        return go;
    }

    /// <summary>
    /// Follows a path of names one level at a time. Only the direct children of root are compared
    /// with names[ind], and the first match becomes the root for names[ind + 1]. For names
    /// {"Panel", "Btn"} and ind 0 it returns root/Panel/Btn, where either part may carry "(Clone)".
    /// A level with no match yields null, and the activity rule applies to the object finally
    /// returned.
    /// </summary>
    public static GameObject FindObj(GameObject root, string[] names, bool isContainNotActive, int ind)
    {
        if (root == null)
            return null;
        GameObject go = null;
        GameObject childGo = null;
        for (int i = 0; i < root.transform.childCount; ++i)
        {
            childGo = root.transform.GetChild(i).gameObject;
            if (childGo.name == names[ind] || childGo.name == names[ind] + "(Clone)" )
            {
                // Advancing ind before recursing makes the child search look for the next path
                // element; when ind reaches names.Length, the matched child itself becomes the
                // result.
                ind++;
                if (names.Length > ind)
                {
                    childGo = FindObj(childGo,names,isContainNotActive,ind);
                }
                go = childGo;
                break;
            }
            
        }

        if (go != null && !isContainNotActive && !go.activeSelf)
        {
            go = null;
        }
        return go;
    }

    /// <summary>
    /// Same depth-first walk as Find with inactive branches included. The activity filter applies
    /// only to the final match and tests activeInHierarchy, so an object whose own flag is on but
    /// whose parent is off is rejected when activeInHierarchy is true.
    /// </summary>
    public static GameObject FindActiveInHierarchy(GameObject root, string name, bool activeInHierarchy)
    {
        if (root == null)
            return null;
        GameObject go = null;
        GameObject childGo = null;
        for (int i = 0; i < root.transform.childCount; ++i)
        {
            childGo = root.transform.GetChild(i).gameObject;

            if (childGo.name == name || childGo.name == name + "(Clone)")
            {
                go = childGo;
                break;
            }

            childGo = FindActiveInHierarchy(childGo, name, activeInHierarchy);
            if (childGo != null)
            {
                go = childGo;
                break;
            }
        }
        if (go != null && activeInHierarchy && !go.activeInHierarchy)
        {
            go = null;
        }
        return go;
    }

    /// <summary>
    /// Resolves a chain of lookups: name[index] is searched under root, and each later element
    /// under the previous result, returning null as soon as one step fails. A plain element uses
    /// the depth-first Find; an element containing '/' is searched breadth-first with FindObj,
    /// using its first segment. For example, {"Panel", "Grid"} finds Panel anywhere under root,
    /// then Grid anywhere under Panel.
    /// </summary>
    public static GameObject Find(GameObject root,string[] name,int index = 0,bool isContainNotActive = true)
    {
        string[] names = name[index].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        GameObject go = null;
        if(name[index].Contains("/"))
            go = FindObj(root,names[0],isContainNotActive);
        else
            go = Find(root, name[index],isContainNotActive);
        
        index++;
        if (go != null && index < name.Length)
        {
            return Find(go,name,index,isContainNotActive);
        }
        
        return go;
    }

    /// <summary>
    /// Reports whether target is root or any descendant of root by comparing references
    /// depth-first, returning as soon as one branch reports true.
    /// </summary>
    public static bool IsExistGameObject(GameObject root, GameObject target)
    {
        if (root == target)
            return true;

        int n = root.transform.childCount;
        Transform childObject = root.transform;
        for (int i = 0; i < n; i++)
        {
            if (IsExistGameObject(childObject.GetChild(i).gameObject, target))
                return true;
        }
        return false;
    }


    /// <summary>
    /// Passes the button's current label text (empty when no child UILabel exists) and an empty
    /// background icon. Showing the button therefore falls back to the default sprite "AnNiu_1",
    /// and the label keeps its text.
    /// </summary>
    public static void ShowOrHideBtn(UIButton btn, bool bshow)
    {
        UILabel txtLabel = btn.gameObject.GetComponentInChildren<UILabel>();
        string strTxt = string.Empty;
        if (txtLabel != null)
        {
            strTxt = btn.gameObject.GetComponentInChildren<UILabel>().text;
        }

        ShowOrHideBtn(btn, bshow, strTxt, string.Empty);
    }

    /// <summary>
    /// Only toggles the BoxCollider and swaps the first child UISprite's sprite to icon; the
    /// GameObject's active state and label are untouched. The button is expected to carry a
    /// BoxCollider.
    /// </summary>
    public static void ShowOrHideBtn(UIButton btn, string icon, bool bshow)
    {
        if (bshow)
        {
            btn.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            btn.GetComponent<BoxCollider>().enabled = false;
        }
        UISprite btnSprite = btn.gameObject.GetComponentInChildren<UISprite>();
        if (btnSprite)
        {
            btnSprite.spriteName = icon;
        }
    }

    /// <summary>
    /// 设置按钮点击状态
    /// </summary>
    /// <param name="btnSpr">按钮spr</param>
    /// <param name="canClick">是否可以点击</param>
    public static void SetBtnState(UISprite btnSpr, bool canClick, bool isSpecial = false)
    {
        if (btnSpr == null)
            return;

        // A clickable button gets "AnNiu(Da)", or "AnNiu_1" when isSpecial is set; a non-clickable
        // one gets "AnNiu_2" whatever isSpecial is.
        if (canClick)
        {
            if (isSpecial)
                btnSpr.spriteName = "AnNiu_1";
            else
                btnSpr.spriteName = "AnNiu(Da)";
        }
        else
            btnSpr.spriteName = "AnNiu_2";
    }

    /// <summary>
    /// Showing re-activates the GameObject, enables the collider and sets backIcon, or "AnNiu_1"
    /// when backIcon is empty. Hiding leaves the object active, disables the collider and sets
    /// backIcon as given. Nothing changes when btn is null or has no child UISprite, and the label
    /// text is replaced only for a non-empty txt.
    /// </summary>
    public static void ShowOrHideBtn(UIButton btn, bool bshow, string txt, string backIcon =  "")
    {
        if (btn == null)
            return;
        UISprite btnSprite = btn.gameObject.GetComponentInChildren<UISprite>();
        if (btnSprite == null)
        {
            return;
        }

        UILabel btnLabel = btn.gameObject.GetComponentInChildren<UILabel>();
        BoxCollider btnCollder = btn.GetComponent<BoxCollider>();
        if (btnCollder != null)
            btnCollder.enabled = bshow;

        if (bshow)
        {
            btn.gameObject.SetActive(true);

            if (backIcon != string.Empty)
            {
                btnSprite.spriteName = backIcon;
            }
            else
            {
                btnSprite.spriteName = "AnNiu_1";
            }
        }
        else
        {
            btnSprite.spriteName = backIcon;
        }

        if (txt != string.Empty && btnLabel != null)
        {
            btnLabel.text = txt;
        }
           

    }

    /// <summary>
    /// Two-state variant that never touches the active flag. enable switches the collider and picks
    /// "AnNiu(Da)" or "AnNiu_2", matching SetBtnState with isSpecial false. It returns without
    /// changes when there is no child UISprite, and replaces the label text only for a non-empty
    /// txt.
    /// </summary>
    public static void SetBtn(UIButton btn, bool enable, string txt = "")
    {
        UISprite btnSprite = btn.gameObject.GetComponentInChildren<UISprite>();
        if (btnSprite == null)
        {
            return;
        }

        UILabel btnLabel = btn.gameObject.GetComponentInChildren<UILabel>();
        BoxCollider btnCollder = btn.GetComponent<BoxCollider>();
        if (btnCollder != null)
            btnCollder.enabled = enable;

        btnSprite.spriteName = enable ? "AnNiu(Da)" : "AnNiu_2";
        
        if (txt != string.Empty && btnLabel != null)
        {
            btnLabel.text = txt;
        }
    }

    /// <summary>
    /// 删除当前挂载体下的所有子节点
    /// </summary>
    /// <param name="parent"></param>
    public static void DelChildGameObject(GameObject parent)
    {
        // Counting down from the last index means a child leaving the hierarchy during the loop
        // does not shift the indices still to be visited.
        for (int i = parent.transform.childCount - 1; i >= 0; --i)
        {
            NGUITools.Destroy(parent.transform.GetChild(i).gameObject);
        }

    }
    /// <summary>
    /// 
    /// 获取客户端时区DateTime类型
    /// </summary>
    /// <returns>客户端时区DateTime类型 </returns>
    public static DateTime GetTimeZoneDateTime()
    {
        // The epoch is computed once and cached, so AppGame.Instance.GlobalServerTimeZone must
        // hold its value before the first time conversion; later changes to it are not picked up.
        if (m_TimeZoneDataTime == DateTime.MaxValue)
        {
            // 获取当前时区 
            m_TimeZoneDataTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

            // Shifts the local epoch by the difference between the server's zone offset and the
            // local one, both in seconds, so adding a Unix timestamp yields the server's
            // wall-clock time. On a UTC+8 machine the local epoch reads 08:00, a 28800 s offset;
            // with a server offset of 3600 s, timeminus is 3600 − 28800 = −25200, leaving 01:00,
            // which is UTC+1.
            int timeminus = (int)AppGame.Instance.GlobalServerTimeZone - (int)(m_TimeZoneDataTime - new DateTime(1970, 1, 1)).TotalSeconds;
            m_TimeZoneDataTime = m_TimeZoneDataTime.AddSeconds(timeminus); 
        }
        return m_TimeZoneDataTime;
    }
    /// <summary>
    /// Turns a Unix timestamp in seconds into server-zone wall-clock time by adding it to the
    /// cached epoch. With a UTC+1 server, 0 gives 1970-01-01 01:00 and 3600 gives 02:00. All the
    /// time helpers below go through it, so they share the same zone.
    /// </summary>
    public static DateTime ConvertIntDatetime(uint utc)
    {
        // Unix timestamp is seconds past epoch
        System.DateTime myDateTime = GetTimeZoneDateTime();
        myDateTime = myDateTime.AddSeconds(utc);
        return myDateTime;
    }

    /// <summary>
    /// Compares only the Day property of the two times, both converted to server-zone wall-clock
    /// time.
    /// </summary>
    public static bool IsSaveDay(uint utc, uint nowTimedt)
    {
        DateTime nowdt = ConvertIntDatetime(nowTimedt);
        DateTime utcDt = ConvertIntDatetime(utc);
        return nowdt.Day == utcDt.Day;
    }

    /// <summary>
    /// Returns the whole seconds left until the end of the first configured window that contains
    /// the current server time, or -1 when none does. Both ends of each window are built on today's
    /// date. A window is skipped when its end has already passed or its start still lies ahead.
    /// </summary>
    public static int GetTime(Struct_ModuleConfig struct_ModuleConfig)
    {
        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);

        for (int i = 0; i < struct_ModuleConfig.startOpenTime.Count; i++)
        {
            int eHour = (int)struct_ModuleConfig.endCloseTime[i];
            // Hour comes from truncation and minute from the fraction: 18.45 gives
            // RoundToInt(1845) % 100 = 45. Rounding before the modulo absorbs float error such as
            // 18.45 being stored as 18.4499.
            int eMinute = Mathf.RoundToInt(struct_ModuleConfig.endCloseTime[i] * 100) % 100;
            DateTime eTime = new DateTime(DateTimeCommon.Year, DateTimeCommon.Month, DateTimeCommon.Day,
                                eHour, eMinute, 0);
            TimeSpan ts = eTime - DateTimeCommon;
            if (ts.TotalSeconds < 0)
                continue;

            int sHour = (int)struct_ModuleConfig.startOpenTime[i];
            int sMinute = Mathf.RoundToInt(struct_ModuleConfig.startOpenTime[i] * 100) % 100;
            DateTime sTime = new DateTime(DateTimeCommon.Year, DateTimeCommon.Month, DateTimeCommon.Day,
                    sHour, sMinute, 0);
            if ((DateTimeCommon - sTime).TotalSeconds < 0)
                continue;

            return Convert.ToInt32(ts.TotalSeconds);
        }

        return -1;
    }

    //静态方法：获得某一天的日期
    public static System.DateTime GetTime(string timeStamp)
    {
        System.DateTime dt = GetTimeZoneDateTime();
        // timeStamp is read as seconds, and appending seven zeros multiplies it by 10^7, the
        // number of DateTime ticks per second. For example, "60" becomes 600000000 ticks, one
        // minute after the epoch. A non-numeric string makes long.Parse throw.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dt.Add(toNow);
    }
    /// <summary>
    /// Inverse of ConvertIntDatetime: subtracts the cached server-zone epoch, so dateTime is read
    /// as server wall-clock time, and converts the seconds to uint. A time before the epoch makes
    /// Convert.ToUInt32 throw OverflowException.
    /// </summary>
    public static uint DateTimeToUnixTimestamp(System.DateTime dateTime)
    {
        
        System.DateTime myDateTime = GetTimeZoneDateTime();
        return Convert.ToUInt32((dateTime - myDateTime).TotalSeconds);
    }

    /// <summary>
    /// Builds a number word from a localized digit string whose characters are indexed by digit, so
    /// that string needs at least 11 characters to cover 0 to 10. Values 0 to 10 return one
    /// character. Values 11 to 99 return the tens character, a second localized separator string
    /// and the ones character, so 25 gives strNum[2] + separator + strNum[5]. Anything outside 0 to
    /// 99 returns "...".
    /// </summary>
    public static string GetNunWordFromNum(int num)
    {
        if (num >= 100 || num < 0)
        {
            return "...";
        }

        string strNum = DataManager.GetStringLangById(520000067);

        if (num <=10)
        {
            return strNum[num].ToString();
        }
        else
        {
            int numTen = num / 10;
            string numStr = strNum[numTen].ToString();
            numStr += DataManager.GetStringLangById(520000068);
            numStr += strNum[num%10].ToString();
            return numStr;
        }
    }

    /// <summary>
    /// Maps 0 to 9 onto numRomStr, so 0 gives "0" and 4 gives "IV"; 10 and above, or negative
    /// values, return "...".
    /// </summary>
    public static string GetRomWordFromNum(int num)
    {
        if (num >= 10 || num < 0)
        {
            return "...";
        }
         string[] numRomStr = {"0", "I" , "II" , "III" , "IV" , "V" , "VI" , "VII" , "VIII" , "IX" , "X"};
        if (num <= 10)
        {
            return numRomStr[num];
        }

        return "...";
    }


    /// <summary>
    /// Pops a confirmation box whose OK button runs ShowGoToShopView.
    /// </summary>
    public static void ShowShopNormalView()
    {
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(520000066), DataManager.GetCommandName(CommandName.eOK), ShowGoToShopView, DataManager.GetCommandName(CommandName.eCancel));
    }

    /// <summary>
    /// Pushes the shop form and switches it to its gem-shop tab through OnClickBlindGemShop; the
    /// pushed form is expected to be a ShopGemView, since the cast result is used directly.
    /// </summary>
    public static void ShowGoToShopView(MessageBox messageBox)
    {
        ShopGemView form = ZalleVik.MainUILayer.Instance.PushForm(ZalleVik.FormType.FORM_TYPE_SHOP_PVP_VIEW) as ShopGemView;
        form.OnClickBlindGemShop();
    }

    /// <summary>
    /// OK in this box runs ShowPayForm, which pushes the pay form as a single instance and selects
    /// its pay toggle.
    /// </summary>
    public static void ShowChargeMsg()
    {
        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(520000065), DataManager.GetCommandName(CommandName.eOK), ShowPayForm, DataManager.GetCommandName(CommandName.eCancel));
    }

    private static void ShowPayForm(MessageBox messageBox)
    {
        NewPayForm form = ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_NEW_PAY) as NewPayForm;
        form.OnClickPayTog();
    }
    //等级判断
    public static bool CheckCanEnter(Struct_ModuleConfig config, bool bTip = true)
    {
        // Checks, in order, level, prerequisite quest and open time, stopping at the first
        // failure. The failed check is recorded in config._checkError (Error_Ok on success) so
        // callers can read the reason afterwards. bTip governs only the level and quest hints; the
        // open-time check is called with its hint turned on.
        if (Hero.MyHero.GetLevel() < config.minLv)
        {
            if (bTip)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000064), config.minLv), true);
            }

            config._checkError = Struct_ModuleConfig.CheckError.Error_LevelError;
            return false;
        }

        if (config.needQuestId != 0 && !Hero.MyHero.HasFinishQuest(config.needQuestId))
        {
            if (bTip)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000063), DataManager.GetQuestNamebyId(config.needQuestId)), true);
            }
            config._checkError = Struct_ModuleConfig.CheckError.Error_QuestError;
            return false;
        }

        // 开放时间
        if (!UnityHelper.CheckCanEnterByOpenTime(config, true))
        {
            config._checkError = Struct_ModuleConfig.CheckError.Error_OpenTimeError;
            return false;
        }
        config._checkError = Struct_ModuleConfig.CheckError.Error_Ok;
        return true;
    }

    // 队伍等级判断
    public static bool CheckTeamLevel(int modelId, bool bTip = true)
    {
        // An unknown modelId passes. In a team, every member's lastLevel must reach config.minLv,
        // and the first member below it is named in the hint. Outside a team the player's own
        // level is compared instead, without a hint.
        Struct_ModuleConfig config;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue(modelId, out config))
        {
            // 队伍等级判断
            if (Hero.MyHero.m_Team != null)
            {
                foreach (KeyValuePair<ulong, Character_Info> temp in Hero.MyHero.m_Team.m_members)
                {
                    if (temp.Value.lastLevel < config.minLv)
                    {
                        if (bTip)
                        {
                            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98312015), temp.Value.name), true);
                        }
                        return false;
                    }
                }
            }
            else
            {
                if (Hero.MyHero.GetLevel() < config.minLv)
                {
                    return false;
                }
            }
        }
        return true;
    }


    /// <summary>
    /// Gates a module by id in this order: the m_OpenAll bypass, then an unknown id (false), level,
    /// prerequisite quest (needQuestId 0 means none), gang membership and team size, each failure
    /// optionally popping a localized hint. Team size must lie within [minTeamNum, maxTeamNum]
    /// inclusive, so a range of 2 to 3 rejects teams of 1 and 4. Unlike CheckCanEnter(config), it
    /// checks neither open time nor sets _checkError.
    /// </summary>
    public static bool CheckCanEnter(int modelId, bool bTip = true)
    {
        if (m_OpenAll)
        {
            return true;
        }
        Struct_ModuleConfig config;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue(modelId, out config))
        {
            //1 等级判断
            if (Hero.MyHero.GetLevel() < config.minLv)
            {
                if (bTip)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000064), config.minLv), true);
                }

                return false;
            }

            if (config.needQuestId != 0 && !Hero.MyHero.HasFinishQuest(config.needQuestId)) 
            {
                if (bTip)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000063), DataManager.GetQuestNamebyId(config.needQuestId)),true);
                }
                return false;
            }

            // Passing both the level and the quest checks returns true here, unless a gang or a
            // team is required. Those requirements are checked below.
            if (config.needQuestId != 0 && Hero.MyHero.HasFinishQuest(config.needQuestId)
                 && Hero.MyHero.GetLevel() >= config.minLv && !config.needGang && !config.needTeam)
            {
                return true;
            }

            if (config.needQuestId == 0 && Hero.MyHero.GetLevel() >= config.minLv && !config.needGang && !config.needTeam)
            {
                return true;
            }

            if (config.needGang && Hero.MyHero.m_gang == null)
            {
                if (bTip)
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000036), true);
                return false;
            }

            if (config.needTeam)
            {
                if (Hero.MyHero.m_Team == null)
                {
                    if (bTip)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335196), true);
                    }
                    return false;
                }
                // Both bounds are inclusive: a team whose member count equals minTeamNum or
                // maxTeamNum passes.
                if (Hero.MyHero.m_Team.GetTeamMemberCount() < config.minTeamNum || Hero.MyHero.m_Team.GetTeamMemberCount() > config.maxTeamNum)
                {
                    if (bTip)
                    {
                        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98335197), config.minTeamNum, config.maxTeamNum), true);
                    }
                    return false;
                }
            }
            return true;
        }
        return false;   
    }

    /// <summary>
    /// Open means GetModuleConfigBeginTimeFloat returned zero or less: 0 for a config with no time
    /// window, and a negative value while now lies inside the chosen window. With a 10.00 to 12.00
    /// window at 11:00, start − now is −3600 s, so now − end = −3600 comes back and entry is
    /// allowed. At 09:00 it returns +3600 and the hint is shown.
    /// </summary>
    public static bool CheckCanEnterByOpenTime(Struct_ModuleConfig moduleConfig, bool bTip = true)
    {
        float param = GetModuleConfigBeginTimeFloat(moduleConfig);
        if (param <= 0)
        {
            return true;
        }
        if (bTip)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000062), true);
        }
        return false;
    }

    /// <summary>
    /// Only modules with checkTime set consult the schedule; an unknown id or checkTime false
    /// counts as open. The schedule check always shows its hint, whatever bTip is.
    /// </summary>
    public static bool CheckCanEnterByOpenTime(int modelId, bool bTip = true)
    {
        Struct_ModuleConfig config = null;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue(modelId, out config))
        {
            if (config.checkTime)
            {
                // 开放时间
                return CheckCanEnterByOpenTime(config, true);
            }
            else
            {
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// Looks up the player's remaining count for this map subtype by the enum's integer value; a
    /// _time of 0 blocks entry and pops a hint.
    /// </summary>
    public static bool CheckCanEnterByRemainCount(MapInfo.EMAPSUBTYPE id)
    {
        TimeAndMax item = Hero.MyHero.m_MapInstanceTime[(int)id];
        if (item._time == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000061),true);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same count test as CheckCanEnterByRemainCount, with a different hint text.
    /// </summary>
    public static bool BooldSeekerCountJudge(MapInfo.EMAPSUBTYPE id)
    {
        TimeAndMax item = Hero.MyHero.m_MapInstanceTime[(int)id];
        if (item._time == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335293), true);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks from go itself up through its parents and returns the first component of type T, so a
    /// component on go wins over any on its ancestors. Returns null when the chain ends without
    /// one.
    /// </summary>
    public static T GetComponentInParent<T>(GameObject go) where T : Component
    {
        while (go != null)
        {
            T t = go.GetComponent<T>();
            if (t != null)
            {
                return t;
            }

            if (go.transform.parent == null)
            {
                return default(T);
            }
            go = go.transform.parent.gameObject;
        }

        return default(T);
    }

    /// <summary>
    /// Switching each active label off and on again makes it run its disable and enable handlers,
    /// which redraws it. Labels whose own activeSelf is false are left alone so they stay hidden.
    /// </summary>
    public static void RefreshUILablel()
    {
        UILabel[] uLabel = GameObject.FindObjectsOfType(typeof(UILabel)) as UILabel[];
        foreach (UILabel item in uLabel)
        {
            if (item.gameObject.activeSelf)
            {
                NGUITools.SetActive(item.gameObject, false);
                NGUITools.SetActive(item.gameObject, true);
            }
        }
    }

    /// <summary>
    /// Stacks the objects downward from startPos, placing each one below the previous by the
    /// previous one's widget height plus layOutInv. A first item 40 units tall at y = 0 with
    /// layOutInv 10 puts the second at y = −50. x and z follow startPos, and the list must hold at
    /// least one object.
    /// </summary>
    public static void UIGameObjectSort(List<GameObject> lstobj, Vector3 startPos, int layOutInv)
    {
        lstobj[0].transform.localPosition = startPos;
        Bounds bounds;
        for (int i = 1; i < lstobj.Count; ++i)
        {
            bounds = NGUIMath.CalculateRelativeWidgetBounds(lstobj[i - 1].transform);
            lstobj[i].transform.localPosition = lstobj[i - 1].transform.localPosition + new Vector3(0, -(bounds.size.y + layOutInv), 0);
        }
    }

    /// <summary>
    /// Assigns layer recursively, children before the object itself. Objects named "Top" or
    /// "Shadow" are left unchanged along with their subtrees. An object whose name contains "sfx"
    /// is passed to NGUITools.SetLayer with EffectLayer, or PlayerEffectLayer when isHero is set,
    /// instead of layer, and is not recursed into here.
    /// </summary>
    public static void SetGameObjectLayer(GameObject go, int layer, bool isHero = false)
    {
        if (go.name == "Top" || go.name == "Shadow")
            return;

        if (go.name.Contains("sfx"))
        {
            if (!isHero)
            {
                NGUITools.SetLayer(go, LayerMask.NameToLayer("EffectLayer"));
            }
            else
            {
                NGUITools.SetLayer(go, LayerMask.NameToLayer("PlayerEffectLayer"));
            }
            return;
        }

        for (int i = 0; i < go.transform.childCount; ++i)
        {
            SetGameObjectLayer(go.transform.GetChild(i).gameObject, layer,isHero);
        }

        go.layer = layer;
    }

    /// <summary>
    /// Post-order walk that sets the active state of every object in the subtree, go included,
    /// whose name equals name exactly. Children are visited before their parent, so deactivating a
    /// matching parent does not stop matching children below it from being set too.
    /// </summary>
    public static void SetGameObjectVisible(GameObject go, bool isVisiable, string name)
    {
        for (int i = 0; i < go.transform.childCount; ++i)
        {
            SetGameObjectVisible(go.transform.GetChild(i).gameObject, isVisiable, name);
        }

        if (go != null)
        {
            if (go.name == name)
            {
                go.SetActive(isVisiable);
            }
        }
    }

    /// <summary>
    /// Formats an hour.minute float as "HH:MM", keeping only the tens digit of the minutes. 20.30
    /// gives (20.31 × 10) floored to 203, times 10 = 2030, so "20:30"; 20.45 gives 2040, so
    /// "20:40". The +0.01 absorbs float error such as 20.3 being stored as 20.2999.
    /// </summary>
    public static string floatTimeCon(float time)
    {
        int ftime = (int)(Mathf.Floor((time + 0.01f) * 10) * 10);
        int fhour = ftime / 100;
        int fminuter = ftime % 100;

        return string.Format("{0:D2}:{1:D2}", fhour, fminuter);
    }

    /// <summary>
    /// Keeps the full minutes: 20.45 gives hour 20 and RoundToInt(2045) % 100 = 45, so "20:45".
    /// </summary>
    public static string floatTimeCon1(float time)
    {
        int fhour = (int)(time);
        int fminuter = Mathf.RoundToInt(time * 100) % 100;

        return string.Format("{0:D2}:{1:D2}", fhour, fminuter);
    }

    //活动有效时间格式天,小时,分钟,秒
    public static string floatRemainTimeStringForActivity(float time)
    {
        // Splits a seconds count into days, hours, minutes and seconds for a localized format
        // string. For 90061 s that is 1 day, then 3661 s → 1 hour, then 61 s → 1 minute, and 90061
        // % 60 = 1 second. The int cast drops fractions of a second.
        int leftSecond = (int)(time);
        int day = leftSecond / (int)(DaySecond);
        int hour = (leftSecond - day * 24 * 3600) / 3600;
        int miniute = (leftSecond - day * 24 * 3600 - hour * 3600) / 60;
        int second = leftSecond % 60;

        return string.Format(DataManager.GetStringLangById(520000060), day, hour, miniute, second);
    }

    /// <summary>
    /// Same split, but leading zero units are left out: 90061 gives "01:01:01:01", 3725 gives
    /// "01:02:05" and 125 gives "02:05".
    /// </summary>
    public static string floatRemainTimeStringFormat(float time)
    {
        int leftSecond = (int)(time);
        int day = leftSecond / (int)(DaySecond);
        int hour = (leftSecond - day * 24 * 3600) / 3600;
        int miniute = (leftSecond - day * 24 * 3600 - hour * 3600) / 60;
        int second = leftSecond % 60;

        if (day > 0)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", day, hour, miniute, second);
        }
        else if (hour > 0)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, miniute, second);
        }
        else
        {
            return string.Format("{0:D2}:{1:D2}", miniute, second);
        }
    }

    /// <summary>
    /// Returns the localized days/hours/minutes text for the time left until timestamp time,
    /// measured from the current server time; a time of 0, or one already reached, gives an empty
    /// string.
    /// </summary>
    public static string TimeDiff(uint time)
    {
        if(time == 0)
        {
            return string.Empty;
        }
        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
        DateTime DateTimeSkill = ConvertIntDatetime(time);

        TimeSpan ts = DateTimeSkill - DateTimeCommon;
        if(ts.TotalSeconds <= 0)
        {
            return string.Empty;
        }
        return string.Format(DataManager.GetStringLangById(520000059), ts.Days, ts.Hours, ts.Minutes);
    }

    /// <summary>
    /// Whole days between now and time, truncated toward zero by TimeSpan.Days and negative when
    /// time is past; 1.9 days ahead gives 1.
    /// </summary>
    public static int TimeDiffDay(uint time)
    {

        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
        DateTime DateTimeSkill = ConvertIntDatetime(time);
        return (DateTimeSkill - DateTimeCommon).Days;
    }

    /// <summary>
    /// The span is now minus time, so it is positive for a timestamp in the past.
    /// </summary>
    public static System.TimeSpan GetTimeSpan(uint time)
    {
        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
        DateTime DateTimeSkill = ConvertIntDatetime(time);

        System.TimeSpan ts = DateTimeCommon - DateTimeSkill;

        return ts;
    }

    /// <summary>
    /// Returns the timestamp of 23:59:59 on the day before the given time's server-zone date, the
    /// last second before that day began; a time on day D at 15:00 yields D−1 at 23:59:59.
    /// </summary>
    public static uint GetZeroTime(uint time)
    {
        DateTime DateTimeSkill = ConvertIntDatetime(time);
        DateTime zero = new DateTime(DateTimeSkill.Year, DateTimeSkill.Month, DateTimeSkill.Day, 23, 59, 59);
        zero = zero.AddDays(-1);
        
        uint zeroTime = DateTimeToUnixTimestamp(zero);

        return zeroTime;
    }

    //计算系统时间与23点59分59秒 相差小时:分钟:秒钟
    public static string TimeDiffInDay()
    {
        // Each field is computed separately as its complement, so 20:15:30 gives "03:44:29", the
        // time left until 23:59:59.
        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);

        return string.Format("{0:D2}:{1:D2}:{2:D2}", (23 - DateTimeCommon.Hour), (59 - DateTimeCommon.Minute), (59 - DateTimeCommon.Second));
    }

    /// <summary>
    /// Same day/hour/minute/second split as floatRemainTimeStringFormat. The largest non-zero unit
    /// picks one of three localized formats, and isOtherShow selects an alternative set of three.
    /// </summary>
    public static string floatRemainTimeString(float time, bool isOtherShow = false)
    {
        int leftSecond = (int)(time);
        int day = leftSecond / (int)(DaySecond);
        int hour = (leftSecond - day * 24 * 3600) / 3600;
        int miniute = (leftSecond - day * 24 * 3600 - hour * 3600) / 60;
        int second = leftSecond % 60;
        
        if (isOtherShow)
        {
            if (day > 0)
            {
                return string.Format(DataManager.GetStringLangById(520000053), day, hour, miniute, second);
            }
            else if (hour > 0)
            {

                return string.Format(DataManager.GetStringLangById(520000054), hour, miniute, second);
            }
            else
            {
                return string.Format(DataManager.GetStringLangById(520000055), miniute, second);
            }
        }

        if (day > 0)
        {
            return string.Format(DataManager.GetStringLangById(520000056), day, hour, miniute, second);
        }
        else if (hour > 0)
        {
            return string.Format(DataManager.GetStringLangById(520000057), hour, miniute, second);
        }
        else
        {
            return string.Format(DataManager.GetStringLangById(520000058), miniute, second);
        }
    }

    /// <summary>
    /// Builds an opening-time text from a module config. The weekday part is one localized text
    /// when week is 0 or 127 (no bits or all seven set); otherwise it is short weekday names joined
    /// by "、". The daily part is a localized text when the first start time is 0; otherwise it
    /// lists every window as "HH:MM-HH:MM" joined by "、". A restricted week also gets a localized
    /// prefix. Unknown modules return an empty string, and startOpenTime must not be empty.
    /// </summary>
    public static string GetModuleConfigBeginTime1(Struct_ModuleConfig.EModule eModule)
    {
        Struct_ModuleConfig config = null;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config))
        {
            string strOpenTime = string.Empty;
            if (config.week == 0 || config.week == 127)
            {
                strOpenTime = DataManager.GetStringLangById(520000052);
            }
            else
            {
                for (int i = 0; i < 7; ++i)
                {
                    // Bit i of week stands for day i, with Sunday as 0, the same numbering
                    // IsTodayOpen tests against DayOfWeek.
                    if ((1 << i & config.week) != 0)
                    {
                        strOpenTime += DataManager.GetSmipleWeekStr((WeekName)i) + "、";
                    }
                }
                // Drops the separator appended after the last weekday name; week 5 (bits 0 and 2)
                // lists days 0 and 2 and keeps only the separator between them.
                strOpenTime = strOpenTime.Remove(strOpenTime.Length - 1, 1);
            }

            if (config.startOpenTime[0] == 0)
            {
                strOpenTime += DataManager.GetStringLangById(520000051);
            }
            else
            {
                strOpenTime += " ";
                for (int i = 0; i < config.startOpenTime.Count; ++i)
                {
                    string str = (UnityHelper.floatTimeCon1(config.startOpenTime[i]) + "-" + UnityHelper.floatTimeCon1(config.endCloseTime[i]));
                    if (i != config.startOpenTime.Count - 1)
                    {
                        str += "、";
                    }
                    strOpenTime += str;
                }
            }
            if (config.week != 0 && config.week != 127)
            {
                strOpenTime = DataManager.GetStringLangById(98325000) + strOpenTime;
            }

            return strOpenTime;
        }

        return string.Empty; 
    }

    /// <summary>
    /// Like GetModuleConfigBeginTime1, but only week 0 uses the everyday text and weekday names use
    /// the long form, each followed by a space. No prefix is added, and windows go through
    /// floatTimeCon, which keeps only the tens digit of the minutes.
    /// </summary>
    public static string GetModuleConfigBeginTime(Struct_ModuleConfig.EModule eModule)
    {
        Struct_ModuleConfig config = null;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config))
        {
            string strOpenTime = string.Empty;
            if (config.week == 0)
            {
                strOpenTime = DataManager.GetStringLangById(520000052);
            }
            else
            {
                for (int i = 0; i < 7; ++i)
                {
                    if ((1 << i & config.week) != 0)
                    {
                        strOpenTime += DataManager.GetWeekStr((WeekName)i) + " " ;
                    }
                }
            }

            if (config.startOpenTime[0] == 0)
            {
                strOpenTime += DataManager.GetStringLangById(520000051);
            }
            else
            {
                strOpenTime += " ";
                for (int i = 0; i < config.startOpenTime.Count; ++i)
                {
                    string str = (UnityHelper.floatTimeCon(config.startOpenTime[i]) + "-" + UnityHelper.floatTimeCon(config.endCloseTime[i]));
                    if (i != config.startOpenTime.Count - 1)
                    {
                        str += "、";
                    }
                    strOpenTime += str;
                }
            }
        

            return strOpenTime;
        }

        return string.Empty; 
    }

    //返回开始时间星期
    public static string GetModuleConfigOfWeek(Struct_ModuleConfig.EModule eModule)
    {
        // Collects the weekday indices whose bits are set in config.week, with bit i standing for
        // DayOfWeek i and Sunday as 0.
        Struct_ModuleConfig config = null;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config))
        {
            string strOpenWeek = string.Empty;
            if (config.week == 0)
            {
                strOpenWeek = DataManager.GetStringLangById(520000052);
            }
            else
            {
                List<int> weekList = new List<int>();
                for (int i = 0; i < 7; ++i)
                {
                    if ((1 << i & config.week) != 0)
                    {
                        weekList.Add(i);
                    }
                }

                //排序时将第一位(周日)排到最后
                if (weekList.Count > 1 && weekList[0] == 0)
                {
                    // Week 65 (bits 0 and 6) gives [0, 6], which becomes [6, 0]; a lone Sunday
                    // stays where it is because the count must exceed one.
                    weekList.RemoveAt(0);
                    weekList.Add(0);
                }

                for (int i = 0; i < weekList.Count; ++i)
                {
                    if (i == 0)
                    {
                        // The localized prefix is written once, before the first name, and the
                        // names are separated by commas.
                        strOpenWeek = DataManager.GetStringLangById(98325000);
                    }
                    strOpenWeek += DataManager.GetSmipleWeekStr((WeekName)weekList[i]);
                    if (i != weekList.Count - 1)
                    {
                        strOpenWeek += (",");
                    }
                }
            }
            
            return strOpenWeek;
        }

        return string.Empty;
    }

    //返回开始时间每天的时间段
    public static string GetModuleConfigOfDailyTime(Struct_ModuleConfig.EModule eModule)
    {
        Struct_ModuleConfig config = null;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config))
        {
            string strOpentime = string.Empty;
            // Produces one line per window, "HH:MM-HH:MM" through floatTimeCon, joined by
            // newlines; when the first start time is 0, a single localized text is used instead.
            if (config.startOpenTime[0] == 0)
            {
                strOpentime += DataManager.GetStringLangById(520000051);
            }
            else
            {
                for (int i = 0; i < config.startOpenTime.Count; ++i)
                {
                    string str = (UnityHelper.floatTimeCon(config.startOpenTime[i]) + "-" + UnityHelper.floatTimeCon(config.endCloseTime[i]));
                    if (i != config.startOpenTime.Count - 1)
                    {
                        strOpentime += (str + "\n");
                    }
                    else
                    {
                        strOpentime += str;
                    }

                }
            }

            // Turns any literal backslash-n pair in the result into a real line break.
            strOpentime = strOpentime.Replace("\\n", "\n");

            return strOpentime;
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Converts an hour.minute float to seconds since midnight, reading the fraction times 100 as
    /// minutes of 60 s each. For 20.30 that is 20 × 3600 + 0.30 × 6000 = 72000 + 1800 = 73800.
    /// </summary>
    private static int GetDateTimeFromDatebase(float datetime)
    {
        int hour = (int)datetime;
        return (int)(hour * 3600 + (datetime - hour) * 6000f);
    }

    //计算下次开启活动的时间
    public static float GetModuleConfigBeginTimeFloat(Struct_ModuleConfig moduleConfig)
    {
        // Returns the seconds until the chosen window opens when it lies ahead. Otherwise it
        // returns now minus that window's end, which is negative while the window runs and
        // positive once it is over. A result of 0 means the config has no time window, since both
        // picked values are 0.
        float param = 0;
        float startTime, endTime;
        // GetNextTime picks today's window that has not ended yet, or falls back to the first
        // window when every one has ended.
        GetNextTime(ref moduleConfig.startOpenTime, ref moduleConfig.endCloseTime, out startTime, out endTime);
        if (startTime == 0 && endTime == 0)
        {
            return 0f;
        }
            
        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
        DayOfWeek now = DateTimeCommon.DayOfWeek;
        DateTime DateTimeSkillStart;
        DateTime DateTimeSkillEnd;
        int addNum = 0;
        int firstDay = (int)DateTimeCommon.DayOfWeek;
        float nowTime = DateTimeCommon.Hour + DateTimeCommon.Minute / 100.0f;
        // nowTime uses the same hour.minute encoding (14:05 → 14.05); once the picked window's end
        // is reached, the weekday search starts from tomorrow.
        if(nowTime >= endTime)
        {
            ++firstDay;
        }
        // Scans forward for the first day whose bit is set in the week mask, with i % 7 wrapping
        // past Saturday to Sunday; addNum is that day's offset from today. On Friday (5) after the
        // window, with only Monday set, i passes 6 and 7 and stops at 8 (index 1), so addNum = 3.
        // If no bit matches, addNum stays 0.
        for (int i = firstDay; i < (7 + ((int)now)); i++)
        {
            int index = i % 7;
            if ((1 << index & moduleConfig.week) != 0)
            {
                addNum = i - (int)DateTimeCommon.DayOfWeek;
                break;
            }
        }
        // Window minutes are recovered with Ceil(fraction × 100 − 0.5), which rounds to nearest:
        // 20.30 stored as 20.2999… gives about 29.9999 − 0.5, whose ceiling is 30.
        DateTimeSkillStart = new DateTime(DateTimeCommon.Year, DateTimeCommon.Month, DateTimeCommon.Day,
                                (int)startTime, (int)Mathf.Ceil((startTime - (int)startTime) * 100 - 0.5f),0);
        DateTimeSkillStart = DateTimeSkillStart.AddDays(addNum);

        DateTimeSkillEnd = new DateTime(DateTimeCommon.Year, DateTimeCommon.Month, DateTimeCommon.Day,
                                (int)endTime, (int)Mathf.Ceil((endTime - (int)endTime) * 100 - 0.5f), 0);
        DateTimeSkillEnd = DateTimeSkillEnd.AddDays(addNum);
    
        float sec = (float)(DateTimeSkillStart - DateTimeCommon).TotalSeconds;
        if (sec > 0)
        {
            return sec;
        }
        else
        {
            return param = (float)(DateTimeCommon - DateTimeSkillEnd).TotalSeconds;
        }
    }

    //是否开启
    public static bool IsNowOpen(uint eModule)
    {
        // Uses the same window choice and weekday search as GetModuleConfigBeginTimeFloat. It
        // reports true only when now is at or after the start and before the end; a config with no
        // time window counts as open.
        Struct_ModuleConfig config = null;
        Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config);
        float startTime, endTime;
        bool hasNext = GetNextTime(ref config.startOpenTime, ref config.endCloseTime, out startTime, out endTime);
        if (startTime == 0 && endTime == 0)
        {
            return true;
        }

        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
        DayOfWeek now = DateTimeCommon.DayOfWeek;
        DateTime DateTimeSkillStart;
        DateTime DateTimeSkillEnd;
        int addNum = 0;
        int firstDay = (int)DateTimeCommon.DayOfWeek;
        float nowTime = DateTimeCommon.Hour + DateTimeCommon.Minute / 100.0f;
        if (nowTime >= endTime)
        {
            ++firstDay;
        }
        for (int i = firstDay; i < (7 + ((int)now)); i++)
        {
            int index = i % 7;
            if ((1 << index & config.week) != 0)
            {
                addNum = i - (int)DateTimeCommon.DayOfWeek;
                break;
            }
        }
        DateTimeSkillStart = new DateTime(DateTimeCommon.Year, DateTimeCommon.Month, DateTimeCommon.Day,
                                (int)startTime, (int)Mathf.Ceil((startTime - (int)startTime) * 100 - 0.5f), 0);
        DateTimeSkillStart = DateTimeSkillStart.AddDays(addNum);

        DateTimeSkillEnd = new DateTime(DateTimeCommon.Year, DateTimeCommon.Month, DateTimeCommon.Day,
                                (int)endTime, (int)Mathf.Ceil((endTime - (int)endTime) * 100 - 0.5f), 0);
        DateTimeSkillEnd = DateTimeSkillEnd.AddDays(addNum);

        float sec = (float)(DateTimeSkillStart - DateTimeCommon).TotalSeconds;
        if (sec > 0)
        {
            return false;
        }

        // Reached only once the start is not in the future: a time still before the end means the
        // module is open now.
        sec = (float)(DateTimeCommon - DateTimeSkillEnd).TotalSeconds;
        if (sec < 0)
        {
            return true;
        }

        return false;
    }

    //今天是否开server
    public static bool IsTodayOpen(Struct_ModuleConfig.EModule eModule)
    {
        Struct_ModuleConfig config = null;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config))
        {
            // True when today's bit, (int)DayOfWeek with Sunday as 0, is set in config.week; the
            // daily windows are not consulted, and unknown modules give false.
            DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
            DayOfWeek today = DateTimeCommon.DayOfWeek;
            if ((1 << (int)today & config.week) != 0)
            {
                return true;
            }
        }
        return false;
    }
    
    //剩余休息时间
    public static float GetRemainTimeOpen(Struct_ModuleConfig.EModule eModule)
    {
        // Seconds from now until the start of the chosen window on the next scheduled day, using
        // the same search as GetModuleConfigBeginTimeFloat; the value turns negative once that
        // window has started. Unknown modules and configs without a window return 0.
        float param = 0;
        Struct_ModuleConfig config = null;
        if (!Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config))
        {
            return param;
        }
        float startTime, endTime;
        bool hasNext = GetNextTime(ref config.startOpenTime, ref config.endCloseTime, out startTime, out endTime);
        if (startTime == 0 && endTime == 0)
        {
            return param;
        }

        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
        DayOfWeek now = DateTimeCommon.DayOfWeek;
        DateTime DateTimeSkillStart;
        int addNum = 0;
        int firstDay = (int)DateTimeCommon.DayOfWeek;
        float nowTime = DateTimeCommon.Hour + DateTimeCommon.Minute / 100.0f;
        if (nowTime >= endTime)
        {
            ++firstDay;
        }
        for (int i = firstDay; i < (7 + ((int)now)); i++)
        {
            int index = i % 7;
            if ((1 << index & config.week) != 0)
            {
                addNum = i - (int)DateTimeCommon.DayOfWeek;
                break;
            }
        }
        DateTimeSkillStart = new DateTime(DateTimeCommon.Year, DateTimeCommon.Month, DateTimeCommon.Day,
                                (int)startTime, (int)Math.Ceiling((startTime - (int)startTime) * 100 - 0.5f), 0);
        DateTimeSkillStart = DateTimeSkillStart.AddDays(addNum);

        return (float)(DateTimeSkillStart - DateTimeCommon).TotalSeconds;
    }

    /// <summary>
    /// Maps a team target type to its localized name; types not listed give an empty string.
    /// </summary>
    public static string ShowTeamTargetName(TeamDef.TeamTargetType ttt)
    {
        string strTTT = string.Empty;

        switch (ttt)
        {
            case TeamDef.TeamTargetType.TTT_ALL:
                strTTT = DataManager.GetStringLangById(510001121);
                break;
            case TeamDef.TeamTargetType.TTT_RIFT_TRIAL:
                strTTT = DataManager.GetStringLangById(510001151);
                break;
            case TeamDef.TeamTargetType.TTT_STUDENT_QUEST:
                strTTT = DataManager.GetStringLangById(510001123);
                break;
            case TeamDef.TeamTargetType.TTT_BIAO_CHE:
                strTTT = DataManager.GetStringLangById(510001129);
                break;
            case TeamDef.TeamTargetType.TTT_BLOOD:
                strTTT = DataManager.GetStringLangById(510001127);
                break;
            case TeamDef.TeamTargetType.TTT_GREAT_RIFT:
                strTTT = DataManager.GetStringLangById(98335198);
                break;
            case TeamDef.TeamTargetType.TTT_MINE_REFRESH:
                strTTT = DataManager.GetStringLangById(510001128);
                break;
            case TeamDef.TeamTargetType.TTT_MUL_TOWER:
                strTTT = DataManager.GetStringLangById(510001130);
                break;
            case TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE:
                strTTT = DataManager.GetStringLangById(98336000);
                break;
            default:
                break;
        }
        return strTTT;
    }

    /// <summary>
    /// Routes a guide entry by data.ggtype. Most cases either push a UI form, sometimes switching
    /// it to a tab, or auto-path the hero to an NPC and then pop every form down to the main view.
    /// A guide that needs a gang while the hero has none opens the gang form instead. Types 1, 2, 9
    /// and 15, and unlisted ones, do nothing.
    /// </summary>
    public static void GoToInstanceNPC(GameGuiderData data)
    {
        if (data == null)
        {
            return;
        }

        if (data.isgang == 1 && Hero.MyHero.m_gang == null)
        {
            SystemGangView view = (SystemGangView)ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_SYSTEM_GANG);
            view.OnClickGangView();
            return;
        }

        if (data != null)
        {
            switch (data.ggtype)
            {
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_JIHAD);
                    break;
                case 4:
                    {
                        // The gang-building routes (types 4, 11, 19, 20 and 33) require a gang,
                        // look up the NPC by building subtype, and stop silently when the lookup
                        // returns 0.
                        if (Hero.MyHero.m_gang == null)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100553), true);
                            return;
                        }
                        int npcid = DataManager.GetNpcGangBuildBySubType(8, 0);
                        if (npcid == 0)
                        {
                            return;
                        }
                        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcid, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 6:
                    ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_NEWEXP);
                    break;
                case 7:
                    {
                        SystemEquipView form = ZalleVik.MainUILayer.Instance.PushForm(ZalleVik.FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                        form.OnClickWashForm();
                    }
                    break;
                case 9:
                    break;
                case 10:
                    {
                        BenefitView view1 = ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_BENEFIT) as BenefitView;
                        view1.OnClickLotView();
                    }
                    break;
                case 30:
                    // With no team, the team hall opens on its team info table; inside a team, the
                    // hero walks to the NPC found by the UNIT_NPC_FLAG_ONE_DRAGON function flag.
                    if (Hero.MyHero.m_Team == null)
                    {
                        TeamHallForm teamHall = ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_NEW_TEAM_HALL) as TeamHallForm;
                        if (teamHall != null)
                        {
                            teamHall.SetNextTable("TeamInfoForm", true);
                            teamHall.lbl_title.text = DataManager.GetStringLangById(510000647);
                        }
                    }
                    else
                    {
                        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ONE_DRAGON), null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 11:
                    {
                        if (Hero.MyHero.m_gang == null)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100553), true);
                            return;
                        }
                        int npcid = DataManager.GetNpcGangBuildBySubType(2, 0);
                        if (npcid == 0)
                        {
                            return;
                        }
                        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcid, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 33:
                    {
                        if (Hero.MyHero.m_gang == null)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100553), true);
                            return;
                        }
                        int npcid = DataManager.GetNpcGangBuildBySubType(65536, 0);
                        if (npcid == 0)
                        {
                            return;
                        }
                        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcid, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 25:
                    ZalleVik.MainUILayer.Instance.PushForm("VIPInstanceView");
                    break;
                case 27:
                    {
                        int npcid = DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MANOR_SIGN);
                        Hero.MyHero.AutoWayToNpc((uint)npcid, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 13:
                    ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_LEVEL_INSTANCE);
                    break;
                case 14:
                    {
                        int npcid = DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIAOJU_QUESTER);
                        Hero.MyHero.AutoWayToNpc((uint)npcid, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        // Unlike the NPC routes that unwind to the main view, types 14 and 35 pop
                        // only the topmost form.
                        ZalleVik.MainUILayer.Instance.PopForm();
                    }
                    break;
                case 15:
                    break;
                case 16:
                    {
                        SystemEquipView form = ZalleVik.MainUILayer.Instance.PushForm(ZalleVik.FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                        form.OnClickStrengthForm();
                        // After switching to the strength tab, selects the first sub-form toggle.
                        form.mTableSubFormElement[0].toggle.value = true;
                    }
                    break;
                case 17:
                    {
                        SystemAchievementView form = ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_SYSTEM_ACHIEVEMENT) as SystemAchievementView;
                        form.OnClickAdventure();
                    }
                    break;
                case 18:
                    {
                        SystemEquipView form = ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                        form.OnClickEquipMake();
                    }
                    break;
                case 19:
                    {
                        if (Hero.MyHero.m_gang == null)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100553), true);
                            return;
                        }
                        int npcid = DataManager.GetNpcGangBuildBySubType(16, 0);
                        if (npcid == 0)
                        {
                            return;
                        }
                        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcid, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 20:
                    {
                        if (Hero.MyHero.m_gang == null)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100553), true);
                            return;
                        }
                        int npcid = DataManager.GetNpcGangBuildBySubType(4, 0);
                        if (npcid == 0)
                        {
                            return;
                        }
                        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcid, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 21:
                    {
                        int npcid = DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_XUANSHANG);
                        Hero.MyHero.AutoWayToNpc((uint)npcid, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    }
                    break;
                case 22:
                    ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_LEVEL_INSTANCE);
                    break;
                case 23:
                    {
                        SystemEquipView form = ZalleVik.MainUILayer.Instance.PushForm(ZalleVik.FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                        form.OnClickSoulForm();
                    }
                    break;
                case 28:
                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100553), true);
                        return;
                    }
                    Hero.MyHero.ToNpcForm(16384);
                    break;
                case 5:
                    // Types 5, 8 and 26 path to the same fixed NPC id; the fixed-id cases that
                    // follow differ only in the id.
                    Hero.MyHero.AutoWayToNpc(1995, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 8:
                    Hero.MyHero.AutoWayToNpc(1995, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 26:
                    Hero.MyHero.AutoWayToNpc(1995, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 24:
                    Hero.MyHero.AutoWayToNpc(1992, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 29:
                    Hero.MyHero.AutoWayToNpc(1201, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 31:
                    Hero.MyHero.AutoWayToNpc(1991, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 32:
                    Hero.MyHero.AutoWayToNpc(1993, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 12:
                    Hero.MyHero.AutoWayToNpc(1994, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                    ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
                    break;
                case 35:
                    {
                        int npcidLll = 1299;
                        Hero.MyHero.AutoWayToNpc((uint)npcidLll, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        ZalleVik.MainUILayer.Instance.PopForm();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 计算下次开启活动的时间
    /// </summary>
    /// <param name="eModule"></param>
    /// <returns></returns>
    public static float GetModuleConfigBeginTimeFloat(Struct_ModuleConfig.EModule eModule)
    {
        // Unknown modules return 0, the same value as a config with no time window.
        Struct_ModuleConfig config = null ;
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)eModule, out config))
        {
            return GetModuleConfigBeginTimeFloat(config);
        }
        return 0;
    }

    //计算下个生效时间段
    public static bool GetNextTime(ref List<float> vStart, ref List<float> vEnd, out float startTime, out float endTime)
    {
        // Picks the window to schedule against from parallel start and end lists in hour.minute
        // form. With fewer than two entries in either list, it returns the first window and true.
        // Otherwise it returns true with the first window whose end has not passed; windows 10–12
        // and 18–20 at 14:00 give 18–20. When every end has passed, it returns false and leaves
        // the first window in the outputs. The lists are passed by ref but not modified.
        float sTime = 0;
        float eTime = 0;
        startTime = vStart[0];
        endTime = vEnd[0];
        if (vStart.Count > 1 && vEnd.Count > 1)
        {
            DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
            float nowTime = DateTimeCommon.Hour + DateTimeCommon.Minute / 100.0f;
            for (int i = 0; i < vStart.Count; ++i)
            {
                sTime = vStart[i];


                if (nowTime <= sTime)
                {
                    eTime = vEnd[i];
                    startTime = sTime;
                    endTime = eTime;
                    return true;
                }
                else if (nowTime > sTime)
                {
                    eTime = vEnd[i];
                    if (nowTime <= eTime)
                    {
                        startTime = sTime;
                        endTime = eTime;
                        return true;
                    }
                    else if (nowTime > eTime)
                    {
                        continue;
                    }
                }
            }
        }
        else
        {
            return true;
        }
        return false;
    }

    //当前是否已经开启活动
    public static bool ModuleConfigTimeCheck(Struct_ModuleConfig.EModule mcType)
    {
        // Compares only the time of day with the chosen window, inclusive at both ends, so 12.00
        // counts as inside a 10–12 window. Weekdays are ignored, and the module is looked up with
        // the indexer rather than TryGetValue.
        Struct_ModuleConfig config = Struct_ModuleConfig.mTemplateList[(int)mcType];
        float startTime, endTime;
        bool bHasNext = GetNextTime(ref config.startOpenTime, ref config.endCloseTime, out startTime, out endTime);
        DateTime DateTimeCommon = ConvertIntDatetime(Hero.MyHero.GameServerTime);
        float nowTime = DateTimeCommon.Hour + DateTimeCommon.Minute / 100.0f;
        if (nowTime < startTime || nowTime > endTime)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Formats the time until dt in days, hours, minutes and seconds with one localized string,
    /// taking days as the floor of TotalDays. The text is returned only when the span is not
    /// negative and its minute component is above zero; otherwise the result is an empty string.
    /// </summary>
    public static string DateStringFromNow(DateTime dt)
    {
        
        TimeSpan ts = dt - ConvertIntDatetime(Hero.MyHero.GameServerTime);
        if ((ts.TotalDays >= 0) && (ts.Hours >= 0) && (ts.Minutes > 0))
        {
            return string.Format(DataManager.GetStringLangById(520000050),
                (int)Math.Floor(ts.TotalDays), ts.Hours, ts.Minutes, ts.Seconds);
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Same text as DateStringFromNow under looser conditions: any one of the listed tests is
    /// enough.
    /// </summary>
    public static string DateStringFromNow1(DateTime dt)
    {

        TimeSpan ts = dt - ConvertIntDatetime(Hero.MyHero.GameServerTime);
        if ((ts.TotalDays >= 0) || (ts.Hours >= 0) || (ts.Minutes > 0) || (ts.Seconds > 0))
        {
            return string.Format(DataManager.GetStringLangById(520000050),
                (int)Math.Floor(ts.TotalDays), ts.Hours, ts.Minutes, ts.Seconds);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Classifies an activity against the current server time: before mTimeStart it has not
    /// started, after mTimeEnd it has ended, and otherwise, both ends included, it is running.
    /// </summary>
    public static ACTIVTIY_STATE GetActivityOpenState(Activity act)
    {
        DateTime start = ConvertIntDatetime((uint)act.mTimeStart);
        DateTime end = ConvertIntDatetime((uint)act.mTimeEnd);
        if ((start - ConvertIntDatetime(Hero.MyHero.GameServerTime)).TotalSeconds > 0)
        {
            return ACTIVTIY_STATE.ACTIVTIY_STATE_NOT_START;
        }

        if ((end - ConvertIntDatetime(Hero.MyHero.GameServerTime)).TotalSeconds < 0)
        {
            return ACTIVTIY_STATE.ACTIVTIY_STATE_END;
        }

        return ACTIVTIY_STATE.ACTIVTIY_STATE_RUNNING;
    }

    /// <summary>
    /// Picks the text for the activity's current phase: a countdown to the start, then to the end,
    /// then to the end of its display period, each wrapping DateStringFromNow in its own localized
    /// format. Exactly at the display end, the top form is popped; after that an empty string is
    /// returned.
    /// </summary>
    public static string GetShowDiffTime(Activity act)
    {
        DateTime start = ConvertIntDatetime((uint)act.mTimeStart);
        DateTime end = ConvertIntDatetime((uint)act.mTimeEnd);
        DateTime showEnd = ConvertIntDatetime((uint)act.mTimeShowEnd);

        TimeSpan ts = start - ConvertIntDatetime(Hero.MyHero.GameServerTime);
        if (ts.TotalSeconds > 0)
        {
            return string.Format(DataManager.GetStringLangById(520000049), DateStringFromNow(start));
        }

        ts = end - ConvertIntDatetime(Hero.MyHero.GameServerTime);
        if (ts.TotalSeconds > 0)
        {
             return string.Format(DataManager.GetStringLangById(520000048), DateStringFromNow(end));
        }

        ts = showEnd - ConvertIntDatetime(Hero.MyHero.GameServerTime);
        if (ts.TotalSeconds > 0)
        {
            return string.Format(DataManager.GetStringLangById(520000047), DateStringFromNow(showEnd));
        }
        else if (ts.TotalSeconds == 0)
        {
            ZalleVik.MainUILayer.Instance.PopForm();
        }
        return string.Empty;
    }

    /// <summary>
    /// Countdown text to timestamp end, or a fixed localized text once that time has been reached.
    /// </summary>
    public static string GetShowCommonDiffTime(uint end)
    {
        DateTime e = ConvertIntDatetime(end);

        TimeSpan ts = e - ConvertIntDatetime(Hero.MyHero.GameServerTime);
        if (ts.TotalSeconds > 0)
        {
            return DateStringFromNow(e);
        }

        return DataManager.GetStringLangById(520000046);
    }

    /// <summary>
    /// Each group of four classes shares one sprite; other classes leave the sprite as it is.
    /// </summary>
    public static void SetClassIcon(PlayerClass cls, UISprite spr_character_class)
    {
        switch (cls)
        {
            case PlayerClass.CLASS_ZHANSHI:
            case PlayerClass.CLASS_AZHANSHI:
            case PlayerClass.CLASS_MZHANSHI:
			case PlayerClass.CLASS_DZHANSHI:
                spr_character_class.spriteName = "pl_soldier_2";
                break;
            case PlayerClass.CLASS_LIEREN:
            case PlayerClass.CLASS_ALIEREN:
            case PlayerClass.CLASS_MLIEREN:
			case PlayerClass.CLASS_DLIEREN:
                spr_character_class.spriteName = "pl_gunner_1";
                break;
            case PlayerClass.CLASS_FASHI:
            case PlayerClass.CLASS_AFASHI:
            case PlayerClass.CLASS_MFASHI:
			case PlayerClass.CLASS_DFASHI:
                spr_character_class.spriteName = "pl_rabbi_1";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Gives each class its own sprite; unlisted classes leave the sprite unchanged.
    /// </summary>
    public static void SetClassByIcon(PlayerClass cls, UISprite spr_character_class)
    {
        switch (cls)
        {
            case PlayerClass.CLASS_ZHANSHI:
                spr_character_class.spriteName = "icon2_class_1";
                break;
            case PlayerClass.CLASS_AZHANSHI:
                spr_character_class.spriteName = "icon2_class_16";
                break;
            case PlayerClass.CLASS_DZHANSHI:
                spr_character_class.spriteName = "icon2_class_64";
                break;
            case PlayerClass.CLASS_MZHANSHI:
                spr_character_class.spriteName = "icon2_class_32";
                break;
            case PlayerClass.CLASS_LIEREN:
                spr_character_class.spriteName = "icon2_class_2";
                break;
            case PlayerClass.CLASS_ALIEREN:
                spr_character_class.spriteName = "icon2_class_128";
                break;
            case PlayerClass.CLASS_DLIEREN:
                spr_character_class.spriteName = "icon2_class_512";
                break;
            case PlayerClass.CLASS_MLIEREN:
                spr_character_class.spriteName = "icon2_class_256";
                break;
            case PlayerClass.CLASS_FASHI:
                spr_character_class.spriteName = "icon2_class_8";
                break;
            case PlayerClass.CLASS_AFASHI:
                spr_character_class.spriteName = "icon2_class_8192";
                break;
            case PlayerClass.CLASS_DFASHI:
                spr_character_class.spriteName = "icon2_class_32768";
                break;
            case PlayerClass.CLASS_MFASHI:
                spr_character_class.spriteName = "icon2_class_16384";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Writes "left/right" with right wrapped in NGUI color tags, red when right is below left and
    /// green otherwise; 5 and 3 give "5/[ff0000]3[-]", and 3 and 5 give "3/[00ff00]5[-]".
    /// </summary>
    public static void SetText(UILabel lbl, uint numl, uint numr)
    {
        lbl.text = string.Format("{0}/[{1}]{2}[-]", numl, numr < numl ? ("ff0000") : "00ff00", numr);
    }

    /// <summary>
    /// Starts the box at the average of all renderer centers with zero size, then grows it to
    /// enclose every renderer's bounds. Starting from that average rather than Vector3.zero keeps
    /// the world origin out of the box when it lies outside the renderers.
    /// </summary>
    public static Bounds GetBounds(GameObject parent)
    {
        Vector3 v3Center = Vector3.zero;

        Renderer[] renderers = parent.GetComponentsInChildren<Renderer>();

        foreach (Renderer r in renderers)
        {
            v3Center += r.bounds.center;
        }

        v3Center /= renderers.Length;

        Bounds bounds = new Bounds(v3Center, Vector3.zero);

        foreach (Renderer r in renderers)
        {
            bounds.Encapsulate(r.bounds);
        }
        return bounds;
    }

    //是否为数字
    public static bool IsNumberic(string oText)
    {
        try
        {
            // Succeeds only for text that Convert.ToInt32 accepts as a 32-bit integer: "42" gives
            // true, while "4.2", "abc" or values beyond Int32 range throw and give false.
            int value = Convert.ToInt32(oText);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Counts characters whose code is 128 or higher, which is every non-ASCII character and not
    /// only Chinese ones; "a中b" gives 1.
    /// </summary>
    public static int ChinaCharNum(string CString)
    {
        int j = 0;
        for (int i = 0; i < CString.Length; i++)
        {
            if (Convert.ToInt32(Convert.ToChar(CString.Substring(i, 1))) >= Convert.ToInt32(Convert.ToChar(128)))
                j++;
        }
        return j;
    }



    /// <summary>
    /// 包含汉字 
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool HaveChinese(string str)
    {
        // Matches any character from U+4E00 to U+9FA5, the main CJK Unified Ideographs block; a
        // single such character anywhere is enough.
        Regex regex = new Regex(@"[\u4e00-\u9fa5]");//验证是否包含汉字
        if (regex.IsMatch(str))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Log file path inside the application's data folder, fixed when the class is initialized.
    /// </summary>
    private static string OutPath = Application.dataPath + "/out.txt";

    /// <summary>
    /// Appends txt and a line break to OutPath in UTF-8, opening and closing the file on every call
    /// so each entry is written out before the method returns.
    /// </summary>
    public static void WriteLog(string txt)
    {
        string file = OutPath;
        using (StreamWriter sw = new StreamWriter(file, true, Encoding.UTF8))
        {
            sw.Write(txt);
            sw.Write("\n");
            sw.Flush();
        }
    }
    /// <summary>
    /// zlib-style compress2 over ZStream that deflates all of source into dest in one Z_FINISH
    /// call. destLen is the room in dest on entry and the compressed size on success. Returns Z_OK
    /// on success, or Z_BUF_ERROR when destLen does not fit in an int or dest was too small to
    /// finish; any other zlib error code is passed through.
    /// </summary>
    public static int compress2(byte[] dest, ref long destLen, byte[] source, long sourceLen, int level)
    {
        ZStream stream = new ZStream();
        stream.next_in = source;
        stream.avail_in = (int)sourceLen;

        stream.next_out = dest;
        stream.avail_out = (int)destLen;

        // The int cast changes lengths beyond int range, and this comparison detects that.
        if (stream.avail_out != destLen) return zlibConst.Z_BUF_ERROR;

        int err = stream.deflateInit(level);
        if (err != zlibConst.Z_OK) return err;

        err = stream.deflate(zlibConst.Z_FINISH);
        if (err != zlibConst.Z_STREAM_END)
        {
            // deflateEnd releases the stream on the failure path as well. A Z_OK at this point
            // means the output ran out before the stream end, so it is reported as Z_BUF_ERROR.
            stream.deflateEnd();
            return err == zlibConst.Z_OK ? zlibConst.Z_BUF_ERROR : err;
        }

        destLen = stream.total_out;
        err = stream.deflateEnd();
        return err;
    }

    /// <summary>
    /// Inflate counterpart of compress2. Because a single Z_FINISH call is made, dest must hold the
    /// whole decompressed data; destLen returns the decompressed size. Both lengths are checked
    /// against int range.
    /// </summary>
    public static int uncompress(byte[] dest, ref long destLen, byte[] source, long sourceLen)
    {
        ZStream stream = new ZStream();

        stream.next_in = source;
        stream.avail_in = (int)sourceLen;
        if (stream.avail_in != sourceLen) return zlibConst.Z_BUF_ERROR;

        stream.next_out = dest;
        stream.avail_out = (int)destLen;

        if (stream.avail_out != destLen) return zlibConst.Z_BUF_ERROR;

        int err = stream.inflateInit();
        if (err != zlibConst.Z_OK) return err;

        err = stream.inflate(zlibConst.Z_FINISH);
        if (err != zlibConst.Z_STREAM_END)
        {
            stream.inflateEnd();
            return err == zlibConst.Z_OK ? zlibConst.Z_BUF_ERROR : err;
        }
        destLen = stream.total_out;

        err = stream.inflateEnd();
        return err;
    }

    /// <summary>
    /// compress2 at Z_DEFAULT_COMPRESSION.
    /// </summary>
    public static int compress(byte[] dest, ref long destLen, byte[] source, long sourceLen)
    {
        return compress2(dest, ref destLen, source, sourceLen, zlibConst.Z_DEFAULT_COMPRESSION);
    }

    /// <summary>
    /// Builds a caller chain from the current stack, outermost first: frames are prepended as they
    /// are read, so A called by B called by C gives "C()-&gt;B()-&gt;A()". Frame 0, this method, is
    /// skipped; the walk stops at the first frame without an IL offset; and any method whose name
    /// is a substring of key is left out. TrimEnd strips the "-&gt;" left after the last name.
    /// </summary>
    public static string GetStackTraceModelName()
    {
        StackTrace stackTrace = new StackTrace();           //创建一个堆栈跟踪
        StackFrame[] stackFrames = stackTrace.GetFrames();    //得到当前堆栈上的所有框架
        string key = "ResponseWrite,ResponseWriteError,";
        string traceInfo = string.Empty;
        string methodName = string.Empty;
        for (int i = 1; i < stackFrames.Length; i++)    //排除第一个堆栈，它就是当前方法
        {
            if (stackFrames[i].GetILOffset() == -1)    //-1表示在中间代码上没有偏移，代表是native code
            {
                break;
            }

            methodName = stackFrames[i].GetMethod().Name;
            if (key.Contains(methodName))
                continue;

            traceInfo = methodName + "()->" + traceInfo;
        }
        stackTrace = null;
        stackFrames = null;
        methodName = null;
        key = null;
        return traceInfo.TrimEnd('-', '>');
    }
}
