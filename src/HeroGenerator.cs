/*
 * Finds the scene object named BornPoint on Start and caches its transform, leaving _transform
 * null if there is none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class HeroGenerator : MonoBehaviour {

    GameObject bornPoint;
    Transform _transform;

    void Awake()
    {

    }
	
    void Start()
    {
        bornPoint = GameObject.Find("BornPoint");
        if (bornPoint != null)
        {
            _transform = bornPoint.transform;            
        }
    }

    IEnumerator WaitingCreateHero() {
        yield return 0;
    }

}
