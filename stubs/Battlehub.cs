// Working replacement for Battlehub's spline editor and the mesh deformer's curve (no mesh is bent).
using UnityEngine;

namespace Battlehub.SplineEditor
{
    // Cubic Bézier curves: curve i runs through points 3i to 3i+3; t runs 0 to 1 over them all.
    public class Spline : MonoBehaviour
    {
        public Vector3[] ControlPoints = { };

        public int ControlPointCount => ControlPoints.Length;

        public void SetControlPoint(int index, Vector3 point) => ControlPoints[index] = point;

        public Vector3 GetPoint(float t)
        {
            int curves = (ControlPoints.Length - 1) / 3;
            int curve = System.Math.Min((int)(t * curves), curves - 1);
            return SplineUtils.Slice(this, curve, t * curves - curve)[3];
        }
    }

    public static class SplineUtils
    {
        // De Casteljau: points 0 to 3 before t, 3 to 6 after.
        public static Vector3[] Slice(Spline spline, int curveIndex, float t)
        {
            Vector3[] p = spline.ControlPoints;
            int i = curveIndex * 3;
            Vector3 a = Vector3.Lerp(p[i], p[i + 1], t), b = Vector3.Lerp(p[i + 1], p[i + 2], t), c = Vector3.Lerp(p[i + 2], p[i + 3], t);
            Vector3 ab = Vector3.Lerp(a, b, t), bc = Vector3.Lerp(b, c, t);
            return new[] { p[i], a, ab, Vector3.Lerp(ab, bc, t), bc, c, p[i + 3] };
        }
    }

    public class SplineReparam : MonoBehaviour
    {
        private const int Steps = 1000;
        public Spline Spline;
        private float[] m_lengths;

        public void Initialize()
        {
            m_lengths = new float[Steps + 1];
            for (int i = 1; i <= Steps; i++)
            {
                m_lengths[i] = m_lengths[i - 1] + (Spline.GetPoint((float)i / Steps) - Spline.GetPoint((i - 1f) / Steps)).magnitude;
            }
        }

        public float GetT(float distance)
        {
            int i = System.Array.FindIndex(m_lengths, 1, length => length >= distance);
            if (i < 0)
            {
                return 1f;
            }
            return (i - 1 + (distance - m_lengths[i - 1]) / (m_lengths[i] - m_lengths[i - 1])) / Steps;
        }
    }

    public class SplineFollow : MonoBehaviour
    {
        public float Speed;
        public float Offset;
    }
}

namespace Battlehub.MeshDeformer2
{
    public class MeshDeformer : SplineEditor.Spline;
}
