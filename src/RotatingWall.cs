/*
 * Adds a kinematic rigidbody at Start and turns it each physics step by angularVelocity degrees
 * per second around the normalized local axis. Moving it through the rigidbody lets touching
 * bodies read its motion.
 */
using UnityEngine;

public class RotatingWall : MonoBehaviour
{
    public Vector3 axis;
    public float angularVelocity;
    private Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.AddComponent<Rigidbody>();
        rb.isKinematic = true;
    }

    void FixedUpdate() {
        // Multiplying on the right applies the step in local space. For example, 90°/s at dt 0.02
        // gives 1.8° per step.
        rb.MoveRotation(rb.rotation * Quaternion.AngleAxis(angularVelocity * Time.deltaTime, axis.normalized));
    }
}
