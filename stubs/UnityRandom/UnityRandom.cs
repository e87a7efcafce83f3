// Stand-in for the UnityRandom helper package: random points on the unit circle, drawn from UnityEngine.Random.
using UnityEngine;

public class UnityRandom
{
    // A point on the unit circle (x = cos, y = sin) at a random angle between minAngle and maxAngle degrees.
    public Vector2 PointOnRing(float minAngle, float maxAngle)
    {
        float rad = Random.Range(minAngle, maxAngle) * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
    }
}
