using UnityEngine;

/// <summary>
/// Logs on enable and disable to show when this object toggles.
/// </summary>
public class GlobalTest : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDisable()
    {
        Debuger.Log("test");
    }

    private void OnEnable()
    {
       Debuger.Log("test");
    }
}
