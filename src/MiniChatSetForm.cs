using UnityEngine;
using ZalleVik;

/// <summary>
/// 聊天栏屏蔽功能
/// </summary>
public class MiniChatSetForm : TableForm
{
    /// <summary>
    /// 七种聊天屏蔽勾选项
    /// </summary>
    public UIToggle[] miniChatSets = new UIToggle[7];
    
    /// <summary>
    /// 获取窗口类型
    /// </summary>
    /// <returns>FormType.FORM_TYPE_MINICHAT_SETTING 聊天栏屏蔽类型</returns>
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MINICHAT_SETTING;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        for(int i = 0; i < GameSetting.Instance.m_miniChatCulling.Length; i++)
        {
            // The saved flag means the channel is hidden, while a ticked box means it is shown, so
            // every value is inverted going in and out.
            miniChatSets[i].value = !GameSetting.Instance.m_miniChatCulling[i]; //存储聊天的屏蔽类型，与窗口显示的屏蔽恰恰相反
        }
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// 点击世界频道
    /// </summary>
    void OnClickCullingWorld()
    {
        // Each click handler writes one slot from its toggle and saves right away. The indices 0
        // to 6 must match the order of the miniChatSets toggles.
        GameSetting.Instance.m_miniChatCulling[0] = !miniChatSets[0].value;
        GameSetting.Instance.Save();
    }

    /// <summary>
    /// 点击系统频道
    /// </summary>
    void OnClickCullingSystem()
    {
        GameSetting.Instance.m_miniChatCulling[1] = !miniChatSets[1].value;
        GameSetting.Instance.Save();
    }

    /// <summary>
    /// 点击 帮会 频道
    /// </summary>
    void OnClickCullingGang()
    {
        GameSetting.Instance.m_miniChatCulling[2] = !miniChatSets[2].value;
        GameSetting.Instance.Save();
    }

    /// <summary>
    /// 点击 队伍 频道
    /// </summary>
    void OnClickCullingTeam()
    {
        GameSetting.Instance.m_miniChatCulling[3] = !miniChatSets[3].value;
        GameSetting.Instance.Save();
    }

    /// <summary>
    /// 点击 私聊 频道
    /// </summary>
    void OnClickCullingWisper()
    {
        GameSetting.Instance.m_miniChatCulling[4] = !miniChatSets[4].value;
        GameSetting.Instance.Save();
    }

    /// <summary>
    /// 点击 摇旗 频道
    /// </summary>
    void OnClickRecruit()
    {
        GameSetting.Instance.m_miniChatCulling[5] = !miniChatSets[5].value;
        GameSetting.Instance.Save();
    }

    /// <summary>
    /// 点击 公告 频道
    /// </summary>
    void OnClickNotice()
    {
        GameSetting.Instance.m_miniChatCulling[6] = !miniChatSets[6].value;
        GameSetting.Instance.Save();
    }

    /// <summary>
    /// 点击Close按钮
    /// </summary>
    void OnClickClose()
    {
        SafeClose();
    }
}
