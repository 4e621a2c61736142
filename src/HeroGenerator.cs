using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;
using ZalleVik.Entities;
using GF.ModelEntity;
using GF.Asset.Unity;
using GF.Engine;
using GF.Scene;
using GF.MapGridSystem;
using Games.GlobeDefine;
using Games.MapScene;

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
