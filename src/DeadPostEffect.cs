/*
 * Effect component that BeginEffect only switches on by enabling it.
 */
using UnityEngine;

public class DeadPostEffect : MonoBehaviour
{
    public void BeginEffect()
    {
        enabled = true;
    }
}
