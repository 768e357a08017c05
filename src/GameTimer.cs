/*
 * Times a run across a scene change. The object survives loads, records the start time in Start,
 * and on the next level load converts RunTime to elapsed seconds. It then formats the time and
 * writes it into the "TimeValue" UI text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameTimer : MonoBehaviour
{
    public float RunTime;
    public string StringTime;

    void Start() {
        RunTime = Time.time;
        DontDestroyOnLoad(this.gameObject);
    }

    void OnLevelWasLoaded(int level) {
        Cursor.lockState = CursorLockMode.None;
        // RunTime holds the start time until this point and the elapsed time afterward. For
        // example, 125.5 s becomes "02:05.500".
        RunTime = Time.time-RunTime;
        StringTime = string.Format("{0}:{1}.{2}",
            Mathf.FloorToInt(RunTime/60f).ToString("D2"),
            Mathf.FloorToInt(RunTime%60f).ToString("D2"),
            Mathf.FloorToInt((RunTime%1f)*1000f).ToString("D3"));
        
        GameObject.Find("TimeValue").GetComponent<UnityEngine.UI.Text>().text = StringTime;
    }
}
