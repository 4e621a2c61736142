/*
 * Geometry helpers that push grass blades. AddForceToGrass sends sphere queries to
 * AddForceInSector and box queries to AddForceInCube. Both skip disabled batches and batches whose
 * Bound misses a world-aligned query box. They then test the position of each blade in the batch's
 * _GrassForces and call AddForce on those that pass. Box queries use an OBB whose matrix maps
 * world offsets into box space, so the final test is a plain point-in-AABB check.
 */
using UnityEngine;

public class PhysicsUtil
{
    public struct AABB
    {
        public Vector3 min;
        public Vector3 max;

        public AABB(Vector3 vmin, Vector3 vmax)
        {
            min = vmin;
            max = vmax;
        }
    }

    /// <summary>
    /// m44 turns world-space offsets into box space; h holds the half extent per axis and c the
    /// centre, both in box space.
    /// </summary>
    public struct OBB
    {
        // a. 提供一个在世界坐标系下求解OBB的方法
        public OBB(Matrix4x4 mat44, Vector3 hlv, Vector3 center)
        {
            m44 = mat44;
            h = hlv;
            c = center;
        }
        
        public OBB(Matrix4x4 mat44, AABB aabb)
        {
            m44 = mat44;
            // Example: min (-1,-0.5,-2) and max (1,0.5,2) give h = (1,0.5,2) and c = zero.
            h = (aabb.max - aabb.min) * 0.5f;
            c = (aabb.max + aabb.min) * 0.5f;
        }
        public Matrix4x4 m44;
        public Vector3 h; //半长度轴
        public Vector3 c; // 质心
    }

    public static bool Overlap_Point_AABB(Vector3 p, AABB aabb)
    {

        return (p.x >= aabb.min.x && p.x <= aabb.max.x)
            && (p.y >= aabb.min.y && p.y <= aabb.max.y)
            && (p.z >= aabb.min.z && p.z <= aabb.max.z);
    }


    /// <summary>
    /// The point is made relative to obbWorldPos and rotated by m44, then checked against c - h to
    /// c + h. This means c is an offset from obbWorldPos measured in box space.
    /// </summary>
    public static bool Overlap_Point_OBB(Vector3 p,Vector3 obbWorldPos, OBB obb)
    {
        AABB aabb = new AABB(obb.c - obb.h, obb.c + obb.h);
        Vector3 localP = p - obbWorldPos;
        Vector3 obbSpacePoint = obb.m44.MultiplyVector(localP);
        return Overlap_Point_AABB(obbSpacePoint, aabb);
    }

    public static void AddForceToGrass(RangeType type,
                                       ForceDirType dirType,
                                       float strength,
                                       Vector3 center,
                                       Vector3 size,
                                       Vector3 direction,
                                       Matrix4x4 m44,
                                       float degree = 360f)
    {
        // Spheres read only size.x as the radius; range types other than Sphere and Cude add no
        // force.
        if (type == RangeType.Sphere)
        {
            AddForceInSector(dirType, strength, center, size.x, direction, degree);
        }
        else if (type == RangeType.Cude)
        {
            AddForceInCube(dirType, strength, center, size, direction, m44);
        }
    }

    /// <summary>
    /// Adds the force in sector.
    /// </summary>
    /// <param name="dirType">Direction type.</param>
    /// <param name="strength">Strength.</param>
    /// <param name="center">Center.</param>
    /// <param name="radius">半径 Radius.</param>
    /// <param name="direction">前进方向,Forward direction.直线方向的单位向量</param>
    /// <param name="degree">角度 Angle.</param>
    public static void AddForceInSector(ForceDirType dirType,
                                        float strength,
                                        Vector3 center,
                                        float radius,
                                        Vector3 direction,
                                        float degree = 360f)
    {
        // Broad-phase box, twice the radius wide per axis. Only enabled batches whose bounds meet it are
        // scanned.
        Bounds bounds = new Bounds(center,new Vector3(radius,radius,radius) * 2f);
        for (int i = 0; i < GrassManager.Instance.staticBathcManagers.Count; i++)
        {
            var staticBatch = GrassManager.Instance.staticBathcManagers[i];            
            if(!staticBatch.enabled || !staticBatch.Bound.Intersects(bounds))
                continue;
            for (int j = 0; j < staticBatch._GrassForces.Count; j++)
            {
                var grass = staticBatch._GrassForces[j];
                Vector3 dir = grass.gameObject.transform.position - center;

                // Range uses the full 3D distance; height is dropped only for the angle test and
                // the push below.
                if(dir.sqrMagnitude <= radius * radius)
                {
                    dir.y = 0;
                    // Vector3.Angle gives 0 to 180, so degree is the largest angle allowed to
                    // either side of direction. Any degree of 180 or more, such as the default
                    // 360, admits every blade.
                    if(Mathf.Abs(Vector3.Angle(dir,direction)) <= degree)
                    {                        
                        // Strength falls off linearly with horizontal distance, from 1 at the
                        // centre to 0.25 at the rim. For example, radius 2 and distance 1 give
                        // 0.25 + 0.5 * 0.75 = 0.625.
                        float strengthCoef = 0.25f + Mathf.Clamp01((radius - dir.magnitude) / radius) * 0.75f;
                        Vector3 attractOrRepulsionDir;
                        // ToTarget pushes along the centre-to-blade line, away from the centre;
                        // any other type pulls toward the centre. A blade directly above or below
                        // the centre has a zero horizontal dir and gets no push.
                        if(dirType == ForceDirType.ToTarget)
                        {
                            attractOrRepulsionDir = dir.normalized;
                        }
                        else
                        {
                            attractOrRepulsionDir = -dir.normalized;
                        }
                        grass.AddForce(attractOrRepulsionDir * strengthCoef * strength);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 如何识别Grass的方向：Grass的物体本身就已经沿某一方向的物理策略
    /// 仅推草的水平方向
    /// </summary>
    /// <param name="dirType"></param>
    /// <param name="strength"></param>
    /// <param name="center"></param>
    /// <param name="size"></param>
    /// <param name="direction"></param>
    private static void AddForceInCube(ForceDirType dirType, float strength,   Vector3 center, Vector3 size, Vector3 direction, Matrix4x4 m44)
    {
        Vector3 min = -size * 0.5f;
        Vector3 max = size * 0.5f;
        AABB aabb = new AABB(min,max);
        OBB obb = new OBB(m44, aabb);
        // World-aligned broad phase that encloses the rotated box.
        Vector3 worldSize = new Vector3(
            Mathf.Abs(m44.m00) * size.x + Mathf.Abs(m44.m10) * size.y + Mathf.Abs(m44.m20) * size.z,
            Mathf.Abs(m44.m01) * size.x + Mathf.Abs(m44.m11) * size.y + Mathf.Abs(m44.m21) * size.z,
            Mathf.Abs(m44.m02) * size.x + Mathf.Abs(m44.m12) * size.y + Mathf.Abs(m44.m22) * size.z);
        // Each world extent sums the box sizes weighted by absolute matrix entries, because the
        // transpose of m44 carries box axes into world space. An identity m44 gives size back, and
        // a 90 degree turn about y swaps the x and z extents.
        Bounds bounds = new Bounds(center,worldSize);

        for (int i = 0; i < GrassManager.Instance.staticBathcManagers.Count; i++)
        {
            var staticBatch = GrassManager.Instance.staticBathcManagers[i];            
            if (!staticBatch.enabled || !staticBatch.Bound.Intersects(bounds))
                continue;

            for (int j = 0; j < staticBatch._GrassForces.Count; j++)
            {
                var grass = staticBatch._GrassForces[j];     

                // a. Grass的obb是基于world Position,求grass的点在在obb盒子内
                bool inBox = Overlap_Point_OBB(grass.transform.position, center, obb);   
                // Only Left_Right acts; blades inside the box under any other direction type are
                // left alone.
                if(inBox && dirType == ForceDirType.Left_Right)
                {
                    Vector3 dir = grass.transform.position - center;
                    /// 坐标转换相关知识
                    /// 利用点积获取与某一方向一致的向量
                    /// 标准正交基，将天际的点通过摸长向量转成标准空间的向量
                    /// 利用标准空间的点乘向量，再将标准空间转成模型空间

                    // b.世界坐标->模型坐标x右方向->标准坐标右方向                
                    dir = m44.MultiplyVector(dir);
                    // The sign of the blade's box-space x picks the side, and the transpose, which
                    // undoes a rotation-only m44, turns that unit axis back into world space.
                    // Blades are pushed away from the box's centre plane at full strength whatever
                    // their distance, and an x of exactly 0 goes right.
                    if (dir.x < 0)
                    {
                        dir = m44.transpose.MultiplyVector(Vector3.left);
                    }
                    else
                    {
                        dir = m44.transpose.MultiplyVector(Vector3.right);
                    }

                    Vector3 attractOrRepulsionDir = dir.normalized * strength;
                    grass.AddForce(attractOrRepulsionDir );
                }
            }
        }
    }
}
