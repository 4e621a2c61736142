/*
 * Shows a speech bubble over an NPC. ShowBox fills in the name and text, sizes the background,
 * derives a height from the target's collider, makes the panel fully opaque and starts a
 * countdown. Update counts down, starts a half-second fade when time runs out, and closes the form
 * once the fade ends. Every frame, CalcPos places the bubble above the target.
 */
using ZalleVik;
using UnityEngine;

public class NPCBubblingBox: ZalleVik.Form
{
    public UILabel tipsLabel;
    public UISprite m_bg;
    public UILabel lblName;
    private LocatableController targetGB;
    /// <summary>
    /// Default height above the target, used when it has neither collider type.
    /// </summary>
    private float m_height = 5.7f;
    public static NPCBubblingBox mInstance;

    public override ZalleVik.FormType GetFormType()
    {
        return FormType.FORM_TYPE_NPCBUBBLINGBOX;
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    /// <summary>
    /// Countdown in seconds; a value of zero or less means the fade has started or finished.
    /// </summary>
    private float m_time = 5;
    protected override void Update()
    {
        if (m_time > 0)
        {
            m_time -= Time.deltaTime;
            if (m_time <= 0)
            {
                TweenAlpha.Begin(this.gameObject, 0.5f, 0);
            }
        }
        else
        {
            UIPanel panel = this.gameObject.GetComponent<UIPanel>();
            if (panel != null)
            {
                if (panel.alpha < 0.00001f)
                {
                    // Clearing the target stops CalcPos from moving the closed form.
                    targetGB = null;
                    this.Close();
                }
            }
        }

        CalcPos();
    }

    private void CalcPos()
    {
        if (targetGB)
        {
            Vector3 pos = Vector3.zero;
            CapsuleCollider collider = targetGB.GetComponentInChildren<CapsuleCollider>();
            if (collider != null)
            {
                // The anchor sits half the height above the collider centre; with 5.7 that is 2.85
                // units up.
                pos = targetGB.transform.localToWorldMatrix.MultiplyPoint3x4(collider.center) + new Vector3(0, m_height * 0.5f, 0);
            }
            else
            {
                pos = targetGB.transform.position + new Vector3(0, m_height, 0);
            }
            // The point is projected through the main camera, then mapped into the UI camera's
            // world space.
            Vector3 vPos = Camera.main.WorldToViewportPoint(pos);
            var cam = ZalleVik.FormManager.Instance.GetUiCamera();
            if (cam != null)
            {
                this.gameObject.transform.position = cam.ViewportToWorldPoint(vPos);
            }
        }
    }

    public void ShowBox(string tips, LocatableController go, float time)
    {
        lblName.text = go._locatable.Name;
        if (!string.IsNullOrEmpty(tips))
        {
            tipsLabel.text = tips;
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(tipsLabel.transform, true);
            // Width is fixed at 208; a text block 60 units tall gives a height of 106.
            m_bg.SetDimensions(208, (int)bounds.size.y + 46);
        }
        else
        {
            // Empty tips hide the object and leave the old target and timer unchanged.
            NGUITools.SetActive(this.gameObject, false);
            return;
        }

        targetGB = go;
        CapsuleCollider collider = targetGB.GetComponent<CapsuleCollider>();
        if (collider != null)
        {
            m_height = collider.height * 1.2f;
        }

        // The box collider is checked last, so it wins when both exist; a size.y of 2 gives 2.4.
        BoxCollider boxCollider = targetGB.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            m_height = boxCollider.size.y * 1.2f;
        }

        if (this.gameObject.GetComponent<UIPanel>() == null)
        {
            this.gameObject.AddComponent<UIPanel>();
        }

        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        // Resetting alpha lets a faded bubble be shown again.
        panel.alpha = 1;
        
        m_time = time;
        CalcPos();
    }
};
