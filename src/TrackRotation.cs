using UnityEngine;

public class TrackRotation : MonoBehaviour
{
    public Transform target;
    // Update is called once per frame
    void Update()
    {
        // Copies the target's world rotation every frame.
        transform.rotation = target.rotation;
    }
}
