/*
 * Button handlers: Exit quits the application, and Play destroys the persistent "Timer" object
 * before loading mainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public string mainScene;

    public void Exit() {
        Application.Quit();
    }

    public void Play() {
        Destroy(GameObject.Find("Timer"));
        SceneManager.LoadScene(mainScene);
    }
}
