using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

// The main view's mini chat: the latest chat lines of the channels that the mini-chat filter
// (MiniChatSetForm, GameSetting.m_miniChatCulling) lets through.
public class ChatMiniForm : MonoBehaviour
{
    // The filter's boxes in their order: world, system, guild, team, whisper, recruit, notice, the
    // channels of the chat form's buttons of those names.
    static readonly ChatDef.MessageType[] s_FilterChannels =
    {
        ChatDef.MessageType.tServer, ChatDef.MessageType.tServerMsg, ChatDef.MessageType.tGang, ChatDef.MessageType.tTeam,
        ChatDef.MessageType.tWhisper, ChatDef.MessageType.tRecruit, ChatDef.MessageType.tServerNotice,
    };
    const int LineCount = 3;

    public static ChatMiniForm Instance;

    public GameObject gbGangInfoTip;
    public bool m_haveGangInfo = false;
    public UILabel m_lblChat;

    private readonly List<string> m_lines = new List<string>();

    void Awake()
    {
        Instance = this;
        MPEventManager.Instance.onMPEvent += OnMPEvent;
    }

    void OnDestroy()
    {
        MPEventManager.Instance.onMPEvent -= OnMPEvent;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // A new line (ChatSocialHandler.ShowChatMessage) is the last of its channel's cache.
    void OnMPEvent(MPEventArgs args)
    {
        if (args.Type != MPETypes.ADD_NEW_WHISPER)
        {
            return;
        }
        int filter = Array.IndexOf(s_FilterChannels, (ChatDef.MessageType)args.UID);
        List<UIItemData> cache = ServerDataCache.Instance._chatCache.GetCacheItemList((int)args.UID);
        if ((filter >= 0 && GameSetting.Instance.m_miniChatCulling[filter]) || cache == null || cache.Count == 0)
        {
            return;
        }
        ChatMsgItem item = (ChatMsgItem)cache[cache.Count - 1];
        m_lines.Add(string.IsNullOrEmpty(item.strFromName) ? item.channelName + " " + item.strMessage
            : item.channelName + " " + item.strFromName + ": " + item.strMessage);
        if (m_lines.Count > LineCount)
        {
            m_lines.RemoveAt(0);
        }
        m_lblChat.text = string.Join("\n", m_lines.ToArray());
    }

    void Update()
    {
        if (gbGangInfoTip != null && gbGangInfoTip.activeSelf != m_haveGangInfo)
        {
            gbGangInfoTip.SetActive(m_haveGangInfo);
        }
    }

    void OnClickChat()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHAT);
    }

    void OnClickGangInfo()
    {
        m_haveGangInfo = false;
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_GANG);
    }

    void OnClickSetting()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_MINICHAT_SETTING);
    }
}
