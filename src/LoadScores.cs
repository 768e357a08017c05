/*
 * Keeps a leaderboard as CSV lines of name, formatted time and raw seconds. Start reads the file,
 * sorts it and builds one UI row per score under this transform. AppendScore takes the player's
 * name and the run time from the persistent Timer. It then rebuilds the rows, rewrites the whole
 * file and removes the name input so only one entry is made.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scores sort by raw Time ascending, so the fastest run ranks first.
/// </summary>
public struct Score : IComparable<Score> {
    public float Time;
    public string Name;
    public string StringTime;

    public int CompareTo(Score other) {
        return Time.CompareTo(other.Time);
    }
}

public class LoadScores : MonoBehaviour
{   
    public string filename = "leaderboard.csv";
    public GameObject NameInput;
    public GameObject SaveButton;
    public GameObject ScoreEntryPrefab;
    public List<Score> scores;

    // Start is called before the first frame update
    void Start()
    {
        ReloadScores();
        UpdateLeaderboard();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AppendScore() {
        string name = NameInput.GetComponent<UnityEngine.UI.InputField>().text;
        // This needs the "Timer" object carried over from the game scene.
        float time = GameObject.Find("Timer").GetComponent<GameTimer>().RunTime;
        string timeString = GameObject.Find("Timer").GetComponent<GameTimer>().StringTime;
        // A name of 1 to 63 characters is added. Otherwise nothing is added, but the board is
        // still redrawn and saved and the input is still removed.
        if (name.Length > 0 && name.Length < 64) {
            scores.Add(new Score(){Time=time, Name=name, StringTime=timeString});
            scores.Sort();
        }
        UpdateLeaderboard();
        SaveScore();
        Destroy(NameInput);
        Destroy(SaveButton);
    }

    public void SaveScore() {    
        string result = "";
        foreach (Score record in scores) {
            // A comma inside a name adds fields, so ReloadScores reads the two time columns from
            // the end of the line.
            result = result+record.Name+","+record.StringTime+","+record.Time.ToString(System.Globalization.CultureInfo.InvariantCulture)+"\n";
        }
        if(!File.Exists(filename)) {
            File.Create(filename).Dispose();
        }
        File.WriteAllText(filename, result);
    }

    public void UpdateLeaderboard() {
        // Delete old entries
        foreach (Transform child in transform) {
            Destroy(child.gameObject);
        }
        
        // Instantiate all new entries
        int count = 0;
        foreach (Score score in scores) {
            GameObject obj = Instantiate(ScoreEntryPrefab, transform);
            RectTransform rt = obj.transform.GetComponent<RectTransform>();

            rt.localPosition -= Vector3.up*count*30f;
            // Only odd-numbered rows show a border, so the rows alternate.
            obj.transform.Find("Border").gameObject.SetActive(count%2==1);
            obj.transform.Find("Rank").GetComponent<UnityEngine.UI.Text>().text=(count+1).ToString();
            obj.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text=score.Name;
            obj.transform.Find("Time").GetComponent<UnityEngine.UI.Text>().text=score.StringTime;
            count += 1;
        }
        RectTransform backboard = transform.GetComponent<RectTransform>();
        backboard.sizeDelta = new Vector2(backboard.sizeDelta.x, 30*count);
    }


    public void ReloadScores() {
        scores = new List<Score>();
        if(File.Exists(filename)) {
            using (var reader = new StreamReader(filename)) {
                while (!reader.EndOfStream) {
                    var line = reader.ReadLine().Split(',');
                    // Example: "a,b,01:02.003,62.003" splits into 4 fields, giving Name "a,b",
                    // StringTime "01:02.003" and Time 62.003. Each line needs at least two fields.
                    scores.Add(new Score{Name=string.Join(",", line, 0, line.Length-2), StringTime=line[line.Length-2], Time=float.Parse(line[line.Length-1], System.Globalization.NumberFormatInfo.InvariantInfo)});
                }
            }
            scores.Sort();
        } else {
            // If the file is missing, an empty one is created and the list stays empty.
            File.Create(filename).Dispose();
        }
        
    }
}
