using UnityEngine;
using ZalleVik;

public class ChatMiniForm : MonoBehaviour
{
    public static ChatMiniForm Instance;

    public GameObject gbGangInfoTip;
    public bool m_haveGangInfo = false;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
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
