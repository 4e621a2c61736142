/*
 * Shows a map name tip at a fixed spot above centre and then hides it. Each enable resets
 * position, alpha and width, waits 0.3 seconds, then scales the tip to full width over 0.3
 * seconds. Update deactivates the object once more than 6 seconds of real time have passed since
 * the enable.
 */
using UnityEngine;
using System.Collections;
using ZalleVik;

//地图名称显示
public class MapNameTipForm : Form
{
	public static MapNameTipForm Instance;

	public UILabel content;


	private bool _bBegin = false;
	private float _lastTime;

	float m_alltime = 6.0f;

	protected override void Awake()
	{
		content.text = string.Empty;

		base.Awake();
		Instance = this;
	}

	void OnEnable()
	{
		// The timeout counts from here, so the 0.3 second wait is part of the 6 seconds.
		_lastTime = RealTime.time;
		_bBegin = false;
        UIPanel childPanel = gameObject.GetComponent<UIPanel>();
        if (childPanel != null)
            childPanel.alpha = 1;
		transform.localPosition = new Vector3(0, 250, 0);
		transform.localScale = new Vector3(0,1,1);
		StartCoroutine(WaitForAinm());
	}

	IEnumerator WaitForAinm()
	{
		yield return new  WaitForSeconds(0.3f);
		_bBegin = true;
		TweenScale.Begin(gameObject, 0.3f, Vector3.one);
	}
    protected override void Update()
    {
        base.Update();
        if (_bBegin && RealTime.time - _lastTime > m_alltime)
        {
            _bBegin = false;
            gameObject.SetActive(false);
        }
    }

	public void ShowContent(string name,bool red = false)
	{
		if (content != null)
		{
			content.text = name;
			// The colour is set on every call, so a red tip does not carry over to the next name.
			if (red)
				content.color = Color.red;
			else
				content.color = Color.white;
		}
	}

	protected override void OnReset()
	{
		base.OnReset();
	}

	protected override void OnClose()
	{


		base.OnClose();


	}
}
