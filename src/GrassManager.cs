/*
 * Holds grass interaction settings and the list of static grass batches, and turns a force source
 * placed on a transform into a world-space query that PhysicsUtil runs. PhysicsUtil scans only the
 * batches in this list, so LoadFinished must run after the scene's batches exist, and Clear
 * empties the list. Other code reaches the manager through the static Instance, which Awake sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class Force
{
    public float m_Time;                // the time that the force has been added
    public float m_Strength;            // the strength of the force
	public Vector3 m_ForceDir;			// the dirrection of the force
    public ulong objGUID;
    public float m_InitStrength;
    public bool m_bLeave = false;
    //-------for shader InteractivePush--------
    public Vector3 axis;
    public float touchBending;
    public float targetTouchBending;
    public float easingControl;
    //--------------------------------
    public float m_targetStrength = 0;
}

/// <summary>
/// Manager The Grass Force.
/// </summary>
public class GrassManager : MonoBehaviour
{
    public float m_WaveFrequency = 6f;
	public float m_Resistance = 0.25f;
	public float m_MaxForceMagnitude = 8f;
	public float m_AddForceTimeInterval = 0.1f;
    
    // resistance to trampling.lower to allow bending at low wind speed
    public float bendability = 30f;
    // for grass shaders to simulate jitter-effect.usually between 0.01 - 1.0
    public float disturbance = 0.3f;
    // animation time
    public float duration = 2.2f;

    /// <summary>
    /// Returns the GrassManager whose Awake ran last, and null until one has awoken.
    /// </summary>
    public static GrassManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    public List<StaticBatchManager> staticBathcManagers = new List<StaticBatchManager>();
    /// <summary>
    /// Appends every active StaticBatchManager without clearing the list first. If it is called
    /// twice without Clear, each batch is listed twice and its blades receive the force twice.
    /// </summary>
    public void LoadFinished()
    {
        StaticBatchManager[] batches = GameObject.FindObjectsOfType<StaticBatchManager>();

        for (int i = 0; i < batches.Length; i++)
        {
            staticBathcManagers.Add(batches[i]);
        }
    }
    public void Clear()
    {
        staticBathcManagers.Clear(); 
    }
    public void AddForceToGrass(ForceSource force, Transform transform)
    {
        Vector3 center = transform.TransformPoint(force.RelativeCenter);
        // Only the inverse rotation is kept, with no translation or scale. A world offset
        // multiplied by m44 therefore lands on the transform's own axes, which the box test in
        // PhysicsUtil relies on.
        Matrix4x4 m44 = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(transform.rotation), Vector3.one);
        
        PhysicsUtil.AddForceToGrass(
            force.rangeType, 
            force.DirType, 
            force.Strength, 
            center, 
            force.Radius, 
            transform.forward,
            m44,
            force.Degree);
    }

    // unitController触碰草地模型 
    public void AddUnitControllerTouch(UnitController unitController)
    {
        // Every unit touch is a sphere of radius 1 around the unit's origin, since only Radius.x
        // is read for spheres. It acts in all directions at strength 4.
        ForceSource source = new ForceSource();       
        source.rangeType = RangeType.Sphere;
        if(source.rangeType == RangeType.Sphere)
        {
            source.DirType = ForceDirType.ToTarget;         
            source.Degree = 360f;// 360度范围内草地被拍
            source.Radius = new Vector3(1f, 1, 1);
            source.RelativeCenter = new Vector3(0f, 0, 0f);
        }
        source.Strength = 4f;

        Instance.AddForceToGrass(source,unitController.gameObject.transform);
    }

    private static GrassManager mInstance = null;
}
