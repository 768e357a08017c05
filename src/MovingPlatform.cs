/*
 * Moves a kinematic rigidbody through a looping list of stops. FixedUpdate eases toward the
 * current stop. On arrival it waits for that stop's stopTime and then advances the index. Start
 * must run first, because it adds the Rigidbody to the platform object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private Vector3 lastRBVelocity = Vector3.zero;
    public GameObject platform;

    public List<Stop> stops;

    public int currentStopIndex = 0;

    public float stopTimer;

    private Rigidbody rb;

    public Vector3 velocity;
   
    // Start is called before the first frame update
    void Start()
    {
        rb = platform.AddComponent<Rigidbody>();
        rb.isKinematic = true;
    }

    // FixedUpdate is called every Physics time step
    void FixedUpdate()
    {
        Stop nextStop = stops[currentStopIndex];

        if (stopTimer<=0f) {
            // The platform eases toward the stop with the stop's targetTime as smoothing time and
            // its travelSpeed as the speed cap. velocity carries SmoothDamp's state between steps.
            rb.MovePosition(Vector3.SmoothDamp(rb.position, nextStop.transform.position, ref velocity, nextStop.targetTime, nextStop.travelSpeed, Time.deltaTime));

            // Arrival requires an exact position match. The wait timer then starts, and the index
            // moves on.
            if (rb.position==nextStop.transform.position) {
                stopTimer = nextStop.stopTime;
                // The index wraps so the platform returns to the first stop after the last one.
                currentStopIndex = (currentStopIndex+1)%stops.Count;
            }
            lastRBVelocity = rb.velocity;

        } else {
            stopTimer -= Time.deltaTime;

        }
    }
}
