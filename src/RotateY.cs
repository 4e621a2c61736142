/*
 * Each frame adds speed times the frame time, in degrees, to the object's world y Euler angle.
 */
using UnityEngine;

public class RotateY : MonoBehaviour
{
    public float speed;

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        Vector3 euler = gameObject.transform.rotation.eulerAngles;
        euler.y += speed * Time.deltaTime;
        gameObject.transform.rotation = Quaternion.Euler(euler);
    }
}
