/*
 * Holds a rigidbody in place and pushes its z tilt back toward level.
 */
using UnityEngine;

public class TipMiddle : MonoBehaviour
{

    private Rigidbody rb;
    Vector3 initPos;

    void Start()
    {
        initPos = transform.position;
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        transform.position = initPos;
        rb.velocity = Vector3.zero;
       
        // Tilts between 0 and 90 get a torque of -2.
        if (rb.transform.rotation.eulerAngles.z > 0)
        {
            if (rb.transform.rotation.eulerAngles.z < 90)
            {
                 rb.AddRelativeTorque(0, 0, -2);
            }
        }

        // Negative tilts read 270 to 360, so readings above 90 get a torque of +2 to tip them
        // back.
        if (rb.transform.rotation.eulerAngles.z > 90)
        {
            if (rb.transform.rotation.eulerAngles.z < 360)
            {
                 rb.AddRelativeTorque(0, 0, 2);
            }
        }
    }
}
