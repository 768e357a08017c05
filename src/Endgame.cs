/*
 * Touching this trigger plays the player's death transition, and the EndScreen scene loads once
 * the transition finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Endgame : MonoBehaviour
{
    public string EndScreen;
    public GameObject player;
    void OnTriggerEnter(Collider other) {
        player.GetComponent<AnimationController>().DeathEffect(LoadEndScene);
    }

    private void LoadEndScene() {
        SceneManager.LoadScene(EndScreen);
    }
}
