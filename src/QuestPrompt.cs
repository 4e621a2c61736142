using UnityEngine;
using ZalleVik;

public class QuestPrompt : Form
{
    /// <summary>
    /// Number of prompts counted as showing: PopMsgBox raises it and Update lowers it when a fade
    /// ends.
    /// </summary>
    public static byte m_QuestPromptFormNum = 0;

    public UISprite spriteBg;

    public UISprite m_sprite;

    private float time;

    /// <summary>
    /// Start time below zero. Color.Lerp clamps t to 0..1, so the sprite stays fully opaque until
    /// time reaches 0, which gives a 0.5 second hold.
    /// </summary>
    private float timeDiff = -0.5f;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_QUESTPROMPT;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void Awake()
    {
        base.Awake();
        spriteBg.gameObject.SetActive(false);
        m_sprite.spriteName = null;
    }

    protected override void Update()
    {
        base.Update();

        // An empty sprite name means idle, so nothing fades or closes.
        if (m_sprite.spriteName != string.Empty)
        {
            m_sprite.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), time);
            if (time < 1)
            {
                time += Time.deltaTime;
            }

            // Alpha is 1 - time once time is in 0..1. It drops below 0.2 when time passes 0.8,
            // about 1.3 seconds after a start of -0.5 or 2.8 seconds after -2.0.
            if (m_sprite.color.a < 0.2f)
            {
                m_sprite.spriteName = string.Empty;
                Close();
                m_QuestPromptFormNum--;
            }
        }
    }

    public void QuestJieBiaoSucess()
    {
    }

    public void QuestJiequ()
    {
    }

    public void QuestWancheng()
    {
    }

    public void QuestDacheng()
    {
    }

    public void ShouBiao()
    {
        m_sprite.spriteName = string.Empty;
        m_sprite.spriteName = "shoubiao";
        time = timeDiff;
    }

    public void PlayerLevelup()
    {
        m_sprite.spriteName = string.Empty;
        m_sprite.spriteName = "levelup";
        time = timeDiff;
        // Resizes to the atlas sprite's own size; ShouBiao skips this and keeps the previous size.
        m_sprite.width = m_sprite.GetAtlasSprite().width;
        m_sprite.height = m_sprite.GetAtlasSprite().height;
    }

    /// <summary>
    /// 直接通关
    /// </summary>
    public void PlayerZhiJIeTongGuan()
    {
        m_sprite.spriteName = string.Empty;
        m_sprite.spriteName = "zhijie";
        // Starting at -2.0 adds 1.5 seconds of hold before the fade.
        time = timeDiff - 1.5f;
        m_sprite.width = m_sprite.GetAtlasSprite().width;
        m_sprite.height = m_sprite.GetAtlasSprite().height;
    }

    /// <summary>
    /// 击杀Boss通关
    /// </summary>
    public void PlayerTongGuan()
    {
    }

    /// <summary>
    /// 挑战失败
    /// </summary>
    public void PlayerTongGuanFail()
    {
    }

    /// <summary>
    /// 挑战成功
    /// </summary>
    public void PlayerTiaoZhanSuc()
    {
        m_sprite.spriteName = string.Empty;
        m_sprite.spriteName = "lit_fubenchenggong1";
        time = timeDiff - 1.5f;
        m_sprite.width = m_sprite.GetAtlasSprite().width;
        m_sprite.height = m_sprite.GetAtlasSprite().height;
    }

    /// <summary>
    /// 进入经验之泉
    /// </summary>
    public void PlayerEnterEXPAncient()
    {
        // Only this prompt turns the background on; OnOpen hides it again on the next open.
        spriteBg.gameObject.SetActive(true);

        m_sprite.spriteName = string.Empty;
        m_sprite.spriteName = "lbl_area_1";
        time = timeDiff - 1.5f;

        m_sprite.width = m_sprite.GetAtlasSprite().width;
        m_sprite.height = m_sprite.GetAtlasSprite().height;
    }

    public static QuestPrompt PopMsgBox()
    {
        // The form must be a QuestPrompt, because a failed cast gives null and the next line
        // throws.
        QuestPrompt prompt = FormManager.Instance.GetForm("QuestPrompt", null) as QuestPrompt;
        prompt.gameObject.transform.localPosition = Vector3.zero;
        prompt.gameObject.GetComponent<UIPanel>().depth = 10000;
        prompt.Open();

        // Uses the count before the increment: with 2 prompts counted, the sprite sits at y =
        // -132.
        prompt.m_sprite.gameObject.transform.localPosition = new Vector3(0, -m_QuestPromptFormNum * 66, 0);
        m_QuestPromptFormNum++;

        return prompt;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        if (m_sprite != null)
        {
            // Clearing the sprite name leaves a reused form idle until a show method sets a new
            // image.
            m_sprite.spriteName = string.Empty;
        }
        if (spriteBg != null)
        {
            spriteBg.gameObject.SetActive(false);
        }
    }
}
