using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns off gravity for bodies that enter, and pulls them toward the axis of the field.
/// </summary>
public class ZeroGravity : MonoBehaviour
{
    List<Rigidbody> rigidbodies = new List<Rigidbody>();

    void OnTriggerEnter(Collider other)
    {
        // Gravity is never turned back on, and bodies are never removed from the list.
        other.attachedRigidbody.useGravity = false;
        rigidbodies.Add(other.attachedRigidbody);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        foreach (Rigidbody rb in rigidbodies) {
            Vector3 vec = transform.position-rb.position;
            // Keeps velocity along the forward axis and sets the sideways velocity to the offset
            // to the centre, so bodies move toward the axis.
            rb.velocity = Vector3.Project(rb.velocity, transform.forward) + Vector3.ProjectOnPlane(vec, transform.forward);
            
        }
    }
}
