/*
 * Holds a networked object's position, yaw in degrees and speed. The data is built from a float
 * array or read from a packet, and written back in the same field order. IsDifferent compares the
 * held values with a Unity Transform against one tolerance. CompressPosElement is a plain pair of
 * a ushort and a byte.
 */
using UnityEngine;

public struct CompressPosElement
{
    public ushort x;
    public byte y;
    public CompressPosElement(ushort _x, byte _y)
    {
        x = _x;
        y = _y;
    }
}

public class NetworkTransform {
    Vector3 position;
    float angleY;
    float speed;

    public Vector3 Position
    {
        get
        {
            return position;
        }
    }

    public float AngleY
    {
        get
        {
            return angleY;
        }
    }

    public Quaternion Rotation
    {
        get
        {
            // Builds a rotation about world up from yaw alone. Pitch and roll are never carried.
            return Quaternion.AngleAxis(AngleY, Vector3.up);
        }
    }

    public float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
        }
    }

    /// <summary>
    /// The angle difference is unsigned and wrapped at 0/360, so rotation either way counts as
    /// different. Distance and angle share one accuracy threshold.
    /// </summary>
    public bool IsDifferent(Transform transform, float accuracy)
    {
        float dirPos = Vector3.Distance(position, transform.position);
        float dirAngleY = Mathf.Abs(Mathf.DeltaAngle(AngleY, transform.localEulerAngles.y));
        return (dirPos > accuracy) || (dirAngleY > accuracy);
    }

    public static NetworkTransform FromTransform(float speed, float[] moveData)
    {
        // moveData needs at least four entries, in the order x, y, z, then yaw. Fewer entries
        // throw IndexOutOfRangeException, and extra entries are ignored.
        NetworkTransform nt = new NetworkTransform()
        {
            position = new Vector3(moveData[0], moveData[1], moveData[2]),
            angleY = moveData[3],
            speed = speed
        };
        return nt;
    }

    public void FromNetPacket(NetPacket recvPacket)
    {
        // The read order must match the write order in ToNetPacket: position, then angle, then
        // speed. Otherwise the fields swap.
        recvPacket.Read(out position);
        recvPacket.Read(out angleY);
        recvPacket.Read(out speed);
    }

    public void ToNetPacket(NetPacket recvPacket)
    {
        // Writes in the order FromNetPacket reads, so a value from ToNetPacket round-trips through
        // FromNetPacket.
        recvPacket.Write(position);
        recvPacket.Write(angleY);
        recvPacket.Write(speed);
    }
}
