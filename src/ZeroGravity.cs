/*
 * Turns off gravity for rigidbodies inside this trigger and restores it when they leave. Each
 * physics step it keeps each body's velocity along the object's forward axis. It replaces their
 * other motion with a pull toward the axis through this object's position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZeroGravity : MonoBehaviour
{
    List<Rigidbody> rigidbodies = new List<Rigidbody>();

    void OnTriggerEnter(Collider other)
    {
        other.attachedRigidbody.useGravity = false;
        rigidbodies.Add(other.attachedRigidbody);
    }

    void OnTriggerExit(Collider other)
    {
        other.attachedRigidbody.useGravity = true;
        rigidbodies.Remove(other.attachedRigidbody);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Bodies destroyed while inside are dropped before the loop.
        rigidbodies.RemoveAll(rb => rb == null);
        foreach (Rigidbody rb in rigidbodies) {
            Vector3 vec = transform.position-rb.position;
            // The sideways velocity equals the offset to the axis, so a body 2 units off the axis
            // moves toward it at 2 units/s while its forward speed is unchanged.
            rb.velocity = Vector3.Project(rb.velocity, transform.forward) + Vector3.ProjectOnPlane(vec, transform.forward);
            
        }
    }
}
