using UnityEngine;

public class TrackPosition : MonoBehaviour
{
    public Transform target;

    private Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Needs a Rigidbody on this object and moves it to the target every physics step.
        rb.MovePosition(target.position);
        
    }
}
