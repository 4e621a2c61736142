/*
 * Holds device and push-notification details for the running game, keeps itself alive across scene
 * loads, and on start loads the next scene in build order. A changed device name picks a Unity
 * quality level by matching substrings of that name. The push client id is sent to the game server
 * at most once per SetNeedSendClientId(true) request, along with whatever device token is stored
 * at that moment. Update counts down a waiting-box timer; at zero it dismisses the box and may
 * show a message box.
 */
using UnityEngine;
using System;
using ZalleVik;

/// <summary>
/// 常规游戏数据一些维护。
/// </summary>
public class AppGameStaticVars : MonoBehaviour
{
    public AccountType m_AccountType;

    public DataManager.ELang m_lang;

    #region Notification / Push

    public string m_IPAddress = string.Empty;

    public string m_DeviceName = string.Empty;

    public string m_PushClientId = string.Empty;

    public string m_DeviceToken = string.Empty;

    public string m_Identifer = string.Empty;

    private bool m_bNeedToSendClientId = false;

    public void SetDeviceName(string deviceName)
    {
        Debuger.Log("SetDeviceName: " + deviceName);
        // Quality is refreshed only when the name differs from the stored one, so repeating the
        // same name leaves the quality level as it is.
        if (m_DeviceName != deviceName)
        {
            RefreshDeviceQuality(deviceName);
        }
        m_DeviceName = deviceName;
        
    }

    public void SetNeedSendClientId(bool bNeed)
    {
        m_bNeedToSendClientId = bNeed;
    }
    private WaitingBox m_WaitingBox;
    private float m_WaitingBoxTime = 0f;

    public void SetPushClientId(string clientId)
    {
        Debuger.Log("Receive Push ClientId:" + clientId);
        m_PushClientId = clientId;

        // The flag is cleared before sending, so each request sends one id; ids that arrive while
        // the flag is false are only stored.
        if(m_bNeedToSendClientId)
        {
            m_bNeedToSendClientId = false;
            Hero.MyHero.GameServerSession.m_CharacterHandler.SendPushClientId(m_PushClientId, m_DeviceToken);
        }
    }

    public void SetDeviceToken(string devToken)
    {
        Debuger.Log("SetDeviceToken:" + devToken);
        m_DeviceToken = devToken;
    }

    public void SetIP(string ip)
    {
        m_IPAddress = ip;
    }

    #endregion

#region Unity Event Handler

    void Update()
    {
        if (m_WaitingBoxTime > 0)
        {
            m_WaitingBoxTime-=Time.deltaTime;
            if(m_WaitingBoxTime<=0)
            {
                // Clamping to zero stops the countdown, so this expiry branch runs once.
                m_WaitingBoxTime = 0f;
                if (m_WaitingBox != null)
                {
                    m_WaitingBox.Dismiss();
                }
                
                if(ZalleVik.MainUILayer.Instance!=null)
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000817u), DataManager.GetCommandName(CommandName.eOK), null);
                }
               
            }
        }
    }

    void Start()
    {
        DontDestroyOnLoad(this);
        // Loads the scene after the current one in build order; DontDestroyOnLoad keeps this
        // component alive through that load.
        Application.LoadLevel(Application.loadedLevel+1);
    }

#endregion
    private void RefreshDeviceQuality(string devName)
    {
        string devQulity = "Fantastic";
        // Substring checks, so "iPod5,1" matches "iPod" and gets "Fast"; any name matching none of
        // these gets "Fantastic".
        if (devName.IndexOf("iPhone3") != -1
            || devName.IndexOf("iPhone1") != -1
            || devName.IndexOf("iPhone2") != -1
            || devName.IndexOf("iPhone4") != -1
            || devName.IndexOf("iPod") != -1
            || devName.IndexOf("iPad1") != -1
            || devName.IndexOf("iPad2") != -1)
        {
            devQulity = "Fast";
        }

        Debuger.Log("devQulity: " + devQulity);

        string[] names = QualitySettings.names;
        // Applies the first level whose name equals the chosen string, allowing expensive changes;
        // if none matches, quality stays unchanged.
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i] == devQulity)
            {
                QualitySettings.SetQualityLevel(i, true);
                break;
            }
        }
    }

}
