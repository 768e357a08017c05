/*
 * Drives the game without a screen from a text script. It registers and boots the scenes, then
 * turns each input line into a change on an input action, a run of frames, or the call a UI button
 * would make. Only "wait" moves time forward: it runs Engine.Frame the given number of times and
 * prints a status line. Every other command only stages input or acts on objects at once. Bad
 * numbers, missing words and objects not found all end in one "not understood" message, so a
 * script keeps going past them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

/// <summary>
/// Loads "Main", then turns each line of standard input into the devices' and buttons' events and
/// runs frames, printing what the screen would show.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // With the invariant culture, float.Parse reads "0.5" and the F2 formats print a dot
        // whatever the machine's locale is.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Boot("Main");
        bool looked = false;
        string line;
        // Stops at the end of input, or once Engine.quit is set, for example by Application.Quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without being echoed.
            if (words.Length == 0 || words[0].StartsWith("#")) {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            try {
                switch (words[0]) {
                    case "move": Scenes.Movement.SetValue(new Vector2(float.Parse(words[1]), float.Parse(words[2]))); break;
                    // The look value is cleared after the first frame of the next wait, so it acts
                    // for one frame only, while a move value stays until the next move.
                    case "look": Scenes.Look.SetValue(new Vector2(float.Parse(words[1]), float.Parse(words[2]))); looked = true; break;
                    case "jump": Scenes.Jump.Press(); Scenes.Jump.Release(); break;
                    // The slide button stays held across any number of waits until "slide off".
                    // Any other word falls to default, and no word at all throws
                    // IndexOutOfRangeException; both are caught below.
                    case "slide" when words[1] == "on": Scenes.GrabSlide.Press(); break;
                    case "slide" when words[1] == "off": Scenes.GrabSlide.Release(); break;
                    case "respawn": Scenes.Respawn.Press(); Scenes.Respawn.Release(); break;
                    case "wait":
                        // For example, "wait 50" runs 50 frames, one second at FrameTime 0.02.
                        // Zero or a negative count runs no frame but still prints the status.
                        for (int i = int.Parse(words[1]); i > 0 && !Engine.quit; i--) {
                            Engine.Frame();
                            if (looked) {
                                Scenes.Look.SetValue(Vector2.zero);
                                looked = false;
                            }
                        }
                        Console.WriteLine(Status());
                        break;
                    case "show": Console.WriteLine(Show(GameObject.Find(words[1]))); break;
                    // For "name  Ann Lee", Trim gives "name  Ann Lee", Substring(4) drops the
                    // command word, and the second Trim leaves "Ann Lee", inner spaces kept.
                    case "name": GameObject.Find("NameInput").GetComponent<InputField>().text = line.Trim().Substring(4).Trim(); break;
                    // When the button is not on screen, Click returns null and GetComponent throws
                    // NullReferenceException, which is reported as not on screen.
                    case "save": Click("SaveButton", "Leaderboard").GetComponent<LoadScores>().AppendScore(); break;
                    case "play": Click("LevelManager", "LevelManager").GetComponent<LevelManager>().Play(); break;
                    case "exit": Click("LevelManager", "LevelManager").GetComponent<LevelManager>().Exit(); break;
                    default: throw new FormatException();
                }
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException) {
                Console.WriteLine("  not understood or not on screen: " + line.Trim());
            }
        }
    }

    /// <summary>The object whose handler the button calls, while the button is on screen.</summary>
    static GameObject Click(string button, string handler)
    {
        // Find only returns active objects, and the implicit bool treats destroyed ones as absent.
        return GameObject.Find(button) ? GameObject.Find(handler) : null;
    }

    static string Status()
    {
        string head = $"  [{Engine.activeScene} t={Time.time:F2}]";
        GameObject player = GameObject.Find("Player");
        // While a Player exists, this assumes a PostProcessing volume with all three overrides
        // exists too.
        if (player) {
            MovmentController m = player.GetComponent<MovmentController>();
            VolumeProfile p = GameObject.Find("PostProcessing").GetComponent<Volume>().profile;
            p.TryGet(out FilmGrain grain);
            p.TryGet(out LensDistortion lens);
            p.TryGet(out Vignette vignette);
            return $"{head} pos {player.transform.position} vel {player.GetComponent<Rigidbody>().velocity}"
                + $"{(m.Grounded ? " Grounded" : "")}{(m.WallRunning ? " WallRunning" : "")}{(m.GrabSliding ? " GrabSliding" : "")}"
                + $" spawn {player.GetComponent<PlayerController>().SpawnPoint}"
                + $" grain {grain.intensity.value:F2} distortion {lens.intensity.value:F2} scale {lens.scale.value:F2} vignette {vignette.intensity.value:F2}";
        }
        GameObject time = GameObject.Find("TimeValue");
        if (!time) {
            return head;
        }
        // Each child of Leaderboard is one row, shown as its Rank, Name and Time texts, plus a
        // note when its Border child is active.
        string rows = string.Concat(GameObject.Find("Leaderboard").transform.Cast<Transform>().Select(r =>
            $"\n    {Text(r, "Rank")}. {Text(r, "Name")} {Text(r, "Time")}{(r.Find("Border").gameObject.activeSelf ? " (bordered)" : "")}"));
        return $"{head} cursor {Cursor.lockState} time {time.GetComponent<Text>().text}{(GameObject.Find("SaveButton") ? " [name field] [Save]" : "")}{rows}";
    }

    static string Text(Transform row, string child)
    {
        return row.Find(child).GetComponent<Text>().text;
    }

    /// <summary>
    /// A name not found gives null here, and the NullReferenceException it causes is caught in
    /// Main.
    /// </summary>
    static string Show(GameObject obj)
    {
        Rigidbody body = obj.GetComponent<Rigidbody>();
        return $"  {obj.name} pos {obj.transform.position} rot {obj.transform.rotation}{(body ? " vel " + body.velocity : "")}";
    }
}
