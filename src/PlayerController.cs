/*
 * Tracks whether the player is inside the playable area and handles respawning. Triggers on layer
 * 12 are collected as the player enters them. When the player leaves the last one, the death
 * effect plays and then RespawnPlayer moves the player to SpawnPoint, which checkpoints update.
 * The respawn input starts the same sequence on demand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    public bool Immortal;
    public AnimationController animationController;
    public bool alive = true;
    public Vector3 SpawnPoint = Vector3.zero;

    private Rigidbody playerRB;

    /// <summary>
    /// This holds the layer 12 triggers the player currently overlaps. An empty list means the
    /// player is outside the area.
    /// </summary>
    public List<Collider> overlappingColliders;
    
    [SerializeField] private InputActionReference RespawnRefernce;
    

    // Start is called before the first frame update
    void Start()
    {
        RespawnRefernce.action.Enable();
        playerRB = transform.GetComponent<Rigidbody>();
        RespawnRefernce.action.started += StartRespawn;
    }

    void OnDestroy()
    {
        RespawnRefernce.action.started -= StartRespawn;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        
    }

    void CheckPlayableArea() {
        // Immortal turns off leaving-the-area deaths, but not the manual respawn.
        if (overlappingColliders.Count==0 && !Immortal) {
            animationController.DeathEffect(RespawnPlayer);
        }
    }

    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.layer==12) {
            overlappingColliders.Add(collider);
        }
    }

    void OnTriggerExit(Collider collider) {
        if (collider.gameObject.layer==12) {
            if (overlappingColliders.Contains(collider)) {
                overlappingColliders.Remove(collider);
            }
        }
        // The check runs after every exit, including triggers on other layers.
        CheckPlayableArea();
    }

    public void StartRespawn(InputAction.CallbackContext context) {
        animationController.DeathEffect(RespawnPlayer);  
    }

    public void RespawnPlayer() {
        playerRB.velocity = Vector3.zero;
        // Velocity is zeroed before the move so the player does not carry the fall into the
        // respawn.
        playerRB.position = SpawnPoint;
        alive = true;
    }
}
