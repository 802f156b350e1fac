/*
 * On enable, links this CharacterJoint to the parent's Rigidbody.
 */
using UnityEngine;

public class AutoConnectJoint : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<CharacterJoint>().connectedBody = transform.parent.GetComponent<Rigidbody>();
    }
}
