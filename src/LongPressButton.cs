/*
 * Sends method to target once a press has been held for 0.6 seconds, with Update measuring from
 * the moment NGUI reports the press. Releasing earlier cancels it, and a single press fires at
 * most once.
 */
using UnityEngine;

public class LongPressButton : MonoBehaviour
{
    public GameObject target;
    public string method;
    float longClickDuration = 0.6f;
    float timeGo = -1;
    float lastTime = -1;
    bool isTimeStart = false;

    void Update()
    {
        if (isTimeStart)
        {
            // Uses real time, so the delay ignores Time.timeScale.
            timeGo = Time.realtimeSinceStartup - lastTime;
            if (timeGo >= longClickDuration)
            {
                target.SendMessage(method);
                isTimeStart = false;
            }
        }
    }

    void OnPress(bool isPressed)
    {

        if (isPressed)
        {
            lastTime = Time.realtimeSinceStartup;
            isTimeStart = true;
        }
        else
        {
            isTimeStart = false;
        }
    }

    void DoLongPress()
    {
        gameObject.GetComponent<GameItemSlotTip>().OpenSplitForm();
    }
} 
