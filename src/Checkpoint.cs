/*
 * Marks a checkpoint as reached when the Player enters its trigger. It recolors the platform, the
 * glow and the particle effect from Inactive to Active, and moves the player's respawn point here.
 */
using UnityEngine;
using UnityEngine.VFX;

public class Checkpoint : MonoBehaviour
{
    [ColorUsage(false, true)]
    public Color Active;
    [ColorUsage(false, true)]
    public Color Inactive;
    public Material platformMaterial;
    public Material glowMaterial;
    public GameObject Platform;
    public GameObject ParticlesVFX;
    public GameObject GlowObject;
    private VisualEffect ParticleVisualEffect;

    void Start()
    {
        // Each checkpoint gets its own copy of the material, so recoloring one does not change the
        // shared asset or other checkpoints.
        Platform.GetComponent<MeshRenderer>().material = new Material(platformMaterial);
        Platform.GetComponent<MeshRenderer>().material.color = Inactive;

        GlowObject.GetComponent<MeshRenderer>().material = new Material(glowMaterial);
        GlowObject.GetComponent<MeshRenderer>().material.color = Inactive;

        ParticleVisualEffect = ParticlesVFX.GetComponent<VisualEffect>();
        // The particle color starts red here and Activate switches it to green.
        ParticleVisualEffect.SetVector4("Color", new Vector4(1, 0, 0, 1));
    }

    void Activate()
    {
        Platform.GetComponent<MeshRenderer>().material.color = Active;
        GlowObject.GetComponent<MeshRenderer>().material.color = Active;
        ParticleVisualEffect.SetVector4("Color", new Vector4(0, 1, 0, 1));
    }

    void OnTriggerEnter(Collider other)
    {
        // Only an object named exactly "Player" activates the checkpoint.
        if (other.name=="Player") {
            Activate();
            // The respawn point sits 1.2 units above this object's pivot so the player reappears
            // above the platform.
            other.GetComponent<PlayerController>().SpawnPoint = transform.position + 1.2f*Vector3.up;
        }
    }
}
