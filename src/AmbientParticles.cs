using UnityEngine;

public class AmbientParticles : MonoBehaviour
{
    public PlayerController player;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the player's X and Z but pins Y to zero, so the particles follow horizontally at a
        // fixed height.
        transform.position = Vector3.Scale(player.transform.position,Vector3.one - Vector3.up);
    }
}
