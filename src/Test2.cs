/*
 * Converts 3.4 seconds at the follower's speed into a distance, maps it to a spline t, and places
 * the follower there with a matching offset.
 */
using UnityEngine;
using Battlehub.SplineEditor;

public class Test2 : MonoBehaviour
{
    [SerializeField]
    private SplineReparam m_reparam;
    [SerializeField]
    private SplineFollow m_splineFollow;

    private void Start()
    {
        m_reparam.Initialize();

        float t = 3.4f;

        float distance = m_splineFollow.Speed * t;

        float newT = m_reparam.GetT(distance);

        m_splineFollow.transform.position = m_reparam.Spline.GetPoint(newT);
        m_splineFollow.Offset = newT;
    }
}
