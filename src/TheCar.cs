/*
 * Moves a rigidbody car left or right with the arrow keys, clamped between two bound transforms;
 * left wins when both keys are held.
 */
using UnityEngine;

public class TheCar : MonoBehaviour
{
    [Header("References")]
    public Rigidbody myRigidbody;
    public Transform rightXBound;
    public Transform leftXBound;
    [Header("Settings")]
    public float carSpeed;
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            Move(-1f);
        }
        else if(Input.GetKey(KeyCode.RightArrow))
        {
            Move(1f);
        }

    }

    private void Move(float xDirection)
    {
        // The step is carSpeed times deltaTime; e.g. speed 5 at 0.02 s moves 0.1 units, and a step
        // past a bound lands exactly on that bound's x.
        Vector3 attemptPos = (transform.position + (new Vector3(xDirection * carSpeed, 0f) * Time.deltaTime));

        if (attemptPos.x > rightXBound.position.x)
        {
            myRigidbody.MovePosition(new Vector3(rightXBound.position.x, transform.position.y, transform.position.z));
        }
        else if (attemptPos.x < leftXBound.position.x)
        {
            myRigidbody.MovePosition(new Vector3(leftXBound.position.x, transform.position.y, transform.position.z));
        }
        else
        {
            myRigidbody.MovePosition(attemptPos);
        }
    }
}
