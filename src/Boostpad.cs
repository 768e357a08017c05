/*
 * Any rigidbody entering this trigger gets its speed along the pad's up axis replaced by Strength,
 * and its velocity across that axis is kept.
 */
using UnityEngine;

public class Boostpad : MonoBehaviour
{
    public float Strength;
    void OnTriggerEnter(Collider other)
    {
        Rigidbody other_rb = other.attachedRigidbody;
        other_rb.velocity = transform.up * Strength + Vector3.ProjectOnPlane(other_rb.velocity, transform.up);
    }
}
