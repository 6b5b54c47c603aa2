using System;
using UnityEngine;

/// <summary>
/// A road around this object's position. Angles are in degrees from the forward (z) axis,
/// growing clockwise seen from above, as Unity's y rotation does.
/// </summary>
public class Circle : MonoBehaviour
{
    public float radius;

    public float getAngleOfObject(GameObject go)
    {
        Vector3 center = transform.position;
        Vector3 position = go.transform.position;
        return MathF.Atan2(position.x - center.x, position.z - center.z) * 180f / MathF.PI;
    }

    public Vector3 getPositionFromAngle(float angle)
    {
        Vector3 center = transform.position;
        float radians = angle * MathF.PI / 180f;
        return new Vector3(center.x + radius * MathF.Sin(radians), center.y, center.z + radius * MathF.Cos(radians));
    }
}
