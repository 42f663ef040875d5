using UnityEngine;

/// <summary>
/// A cubic Bezier curve through four world points, along which a gained card flies into the hand.
/// </summary>
public class BezierCurve : MonoBehaviour
{
    public Vector3[] points = new Vector3[4];

    /// <summary>
    /// The point at t, from points[0] at 0 to points[3] at 1.
    /// </summary>
    public Vector3 GetPoint(float t)
    {
        float u = 1 - t;
        return points[0] * (u * u * u) + points[1] * (3 * u * u * t) + points[2] * (3 * u * t * t) + points[3] * (t * t * t);
    }
}
