/*
 * A key press tweens the head joint out past a window point to an end point and back, while a
 * chain of rigidbody joints follows and a mesh deformer bends along them. Update feeds joint
 * positions into the deformer and checks the key; FixedUpdate makes a separate 2D head chase the
 * 3D head and pulls joints inward while retracting. Launch's DOTween sequence calls
 * ActivateLaunchingBool, then NewRetract, whose completion calls SetFullyRetracted to allow the
 * next launch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Battlehub.MeshDeformer2;

public class Neck : MonoBehaviour
{
    [Header("References")]
    public Rigidbody headJoint;
    public Rigidbody2D headRigidbody2D;
    public Transform headGraphicsObject;
    public Renderer headMeshRenderer;
    public Material defaultHeadMaterial;
    public Material glowingHeadMaterial;
    public List<Rigidbody> neckJoints;
    public List<Collider> neckColliders;
    public Transform retractPoint;
    public MeshDeformer meshDeformer;
    public Transform launchTarget;
    public Transform launchTargetStartPoint;
    public Transform launchTargetOutsideWindowPoint;
    public Transform launchTargetEndPoint;
    public Transform lookatPoint;
    public GameObject fadeThingActiveObject;
    [Header("Settings")]
    public float rigidbody2DFollowSpeed;
    public KeyCode myKeyCode;
    public float launchSpeed;
    public float retractSpeed;
    public float launchDuration;
    public float outsideWindowTime;
    public float toEndTime;
    public float retractDelay;
    protected bool _launching;
    protected bool _retracting;
    /// <summary>
    /// True from SetFullyRetracted until the next Launch; it gates Launch and pins the head at the
    /// start point in Update.
    /// </summary>
    protected bool _fullyRetracted;
    protected const bool QUICK_TEST = true;

    private void OnEnable()
    {
        // Unparented so the deformer and 2D head keep their world positions instead of moving with
        // this object.
        meshDeformer.transform.SetParent(null);
        headRigidbody2D.transform.SetParent(null);
        _fullyRetracted = true;
        meshDeformer.gameObject.SetActive(false);
        headRigidbody2D.simulated = false;
    }

    private void Update()
    {
        if (_fullyRetracted)
        {
            headJoint.transform.position = launchTargetStartPoint.position;
            headGraphicsObject.transform.LookAt(lookatPoint, Vector3.up);
        }

        // Update the mesh deformer curve to match the positions of the neck joints.
        for(int i = 0; i < neckJoints.Count; i++)
        {
            // Joint i becomes anchor control point 3i, and the two points up to the next anchor
            // sit at thirds of the joint-to-joint segment; e.g. with ControlPointCount 10, joints
            // 0 to 3 set points 0 to 9, joint 3 setting only point 9.
            if (i * 3 < meshDeformer.ControlPointCount)
            {
                Vector3 jointPos = neckJoints[i].position;
                meshDeformer.SetControlPoint(i * 3, jointPos);

                if ((i + 1) * 3 < meshDeformer.ControlPointCount)
                {
                    Vector3 nextJointPos = neckJoints[i + 1].position;
                    Vector3 pointA = Vector3.Lerp(jointPos, nextJointPos, 0.3333f);
                    Vector3 pointB = Vector3.Lerp(jointPos, nextJointPos, 0.6666f);
                    meshDeformer.SetControlPoint(i * 3 + 1, pointA);
                    meshDeformer.SetControlPoint(i * 3 + 2, pointB);
                }
            }
        }

        if (Input.GetKeyDown(myKeyCode))
        {
            Launch();
        }
    }

    private void FixedUpdate()
    {
        // While simulated, the 2D head is steered at constant speed toward the 3D joint so 2D
        // physics can act on it; otherwise it is snapped there.
        if(headRigidbody2D.simulated == true)
        {
            headRigidbody2D.velocity = (headJoint.transform.position - headRigidbody2D.transform.position).normalized * rigidbody2DFollowSpeed;
        }
        else
        {
            headRigidbody2D.transform.position = headJoint.transform.position;
        }
        if (_retracting)
        {
            // Runs from the tip inward, pointing each joint at the one before it; joint 0 gets no
            // velocity.
            for (int i = neckJoints.Count - 1; i > 0; i--)
            {
                Vector3 direction = neckJoints[i - 1].position - neckJoints[i].position;
                neckJoints[i].velocity = direction.normalized * retractSpeed;
            }
        }
    }

    protected void Launch()
    {
        // Ignored while a launch or retract is running, so repeated key presses cannot restart the
        // tween.
        if (_fullyRetracted)
        {
            _fullyRetracted = false;
            _retracting = false;
            for (int i = 0; i < neckJoints.Count; i ++)
            {
                neckColliders[i].enabled = true;
                neckJoints[i].isKinematic = false;
            }
            headJoint.isKinematic = true;
            headMeshRenderer.sharedMaterial = glowingHeadMaterial;

            Sequence sequence = DOTween.Sequence();
            sequence.Append(headJoint.DOMove(launchTargetOutsideWindowPoint.position, outsideWindowTime));
            sequence.AppendCallback(ActivateLaunchingBool);
            sequence.Append(headJoint.DOMove(launchTargetEndPoint.position, toEndTime));
            sequence.AppendCallback(NewRetract);

            meshDeformer.gameObject.SetActive(true);

            fadeThingActiveObject.SetActive(true);

        }
    }

    protected void ActivateLaunchingBool()
    {
        _launching = true;
        headRigidbody2D.simulated = true;
    }

    protected void SetFullyRetracted()
    {
        _fullyRetracted = true;
        meshDeformer.gameObject.SetActive(false);
    }

    protected void NewRetract()
    {
        // SetFullyRetracted gets called via the oncomplete
        headRigidbody2D.simulated = false;
        launchTarget.position = launchTargetStartPoint.position;
        // Stays true until the next Launch, so joints keep being pulled inward even after the head
        // is back.
        _retracting = true;
        _launching = false;
        // The return lasts as long as both outbound legs; e.g. outsideWindowTime 0.5 and toEndTime
        // 1 give a 1.5 s return.
        headJoint.DOMove(launchTargetStartPoint.position , outsideWindowTime + toEndTime).OnComplete(SetFullyRetracted);
        headMeshRenderer.sharedMaterial = defaultHeadMaterial;
        fadeThingActiveObject.SetActive(false);
    }

    protected void OldRetract()
    {
        launchTarget.position = launchTargetStartPoint.position;
        _launching = false;
        // Collapses the chain at once: every joint is moved to retractPoint, stopped, made
        // kinematic and has its collider disabled.
        for (int i = 0; i < neckJoints.Count; i ++)
        {
            neckJoints[i].MovePosition(retractPoint.position);
            neckJoints[i].velocity = Vector3.zero;
            neckJoints[i].isKinematic = true;
            neckColliders[i].enabled = false;
        }
    }
}
