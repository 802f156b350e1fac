/*
 * Splits segment sliceIndex of Spline at its midpoint, writing the first half into Spline and the
 * second into a copy.
 */
using UnityEngine;
using Battlehub.SplineEditor;

public class Test : MonoBehaviour
{
    public Spline Spline;
    // Start is called before the first frame update
    void Start()
    {
        int sliceIndex = 0;

        Spline slicedInHalf = Instantiate(Spline);

        Vector3[] slicedInHalfControlPoints = SplineUtils.Slice(Spline, sliceIndex, 0.5f);

        for (int i = slicedInHalfControlPoints.Length / 2; i >= 0; i--)
        {
            Spline.SetControlPoint(sliceIndex * 3 + i, slicedInHalfControlPoints[i]);
        }

        // Both halves share the middle index; e.g. 7 points give half 3, so Spline gets points 0
        // to 3 and the copy gets 3 to 6 at its indices 0 to 3.
        for (int i = slicedInHalfControlPoints.Length / 2; i < slicedInHalfControlPoints.Length; i++)
        {
            slicedInHalf.SetControlPoint(sliceIndex * 3 + i - slicedInHalfControlPoints.Length / 2, slicedInHalfControlPoints[i]);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
