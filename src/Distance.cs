using UnityEngine;

public class Distance : MonoBehaviour
{
    //distance point to trayectory segment
    //returns the distance to the closest point and its SegParam on the segment
    public static float SegmentPoint( Vector3 SegA, Vector3 SegB, Vector3 Pt, out float SegParam )
    {

        // A zero-length segment gives a zero normalized direction, so the product is 0 and the
        // distance to SegA is returned.
        Vector3 vAB = SegB - SegA;
        Vector3 vUnitAB = vAB.normalized;
        float dAB = vAB.magnitude;
        Vector3 PtDistVec = Pt - SegA;
        // Projection length of Pt along AB; below 0 or beyond |AB| it clamps to an end point. With
        // A=(0,0,0), B=(10,0,0), Pt=(4,3,0), SegParam is 0.4 and the distance is 3.
        float product = Vector3.Dot(PtDistVec, vUnitAB);
        if (product <= 0f)
        {
            SegParam = 0f;
            return (Pt - SegA).magnitude;
        }
        else
            if (product > dAB)
            {
                SegParam = 1f;
                return (Pt - SegB).magnitude;
            }
            else
            {
                SegParam = product / dAB;
                Vector3 vClosest = Vector3.Lerp(SegA, SegB, SegParam);
                return (vClosest - Pt).magnitude;
            }
    }
}
