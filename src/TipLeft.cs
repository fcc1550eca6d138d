/*
 * Holds a rigidbody in place and lets it tilt under a steady torque of 1 about local z, with the
 * tilt limited to 30 degrees either way.
 */
using UnityEngine;

public class TipLeft : MonoBehaviour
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
        // Euler z reads 0 to 360, so a tilt past 30 (read 30 to 40) is snapped back to 30 and its
        // spin stopped.
        if (rb.transform.rotation.eulerAngles.z > 30)
        {
            if (rb.transform.rotation.eulerAngles.z < 40)
            {
                rb.angularVelocity = Vector3.zero;
                transform.rotation = Quaternion.Euler(0, 0, 30);
            }
        }

        // A tilt past -30 reads 320 to 330 and is snapped to -30.
        if (rb.transform.rotation.eulerAngles.z < 330)
        {
            if (rb.transform.rotation.eulerAngles.z > 320)
            {
                rb.angularVelocity = Vector3.zero;
                transform.rotation = Quaternion.Euler(0, 0, -30);
            }
        }

        rb.AddRelativeTorque(0, 0, 1);
    }
}
