/*
 * Rotates by speed degrees each physics step, around local z, or around y when axis is true.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    public float speed;
    public bool axis;
    void FixedUpdate()
    {
        if (axis == false)
            transform.Rotate(new Vector3(0, 0, speed));
        else
            transform.Rotate(new Vector3(0, speed, 0));
    }
}
