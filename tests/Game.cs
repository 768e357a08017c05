/*
 * Base of the test classes: the constructor moves the current directory into a fresh temporary
 * folder, zeroes the Movement and Look values, boots "Main" and runs 30 frames, and Dispose leaves
 * and deletes the folder. Tests share the engine's static state and the process's current
 * directory, so they run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a freshly loaded "Main", the player settled on the ground, in a folder of
/// its own for leaderboard.csv.
/// </summary>
public abstract class Game : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    static Game() { Scenes.Register(); }

    protected Game()
    {
        Directory.SetCurrentDirectory(folder);
        Scenes.Movement.SetValue(Vector2.zero);
        Scenes.Look.SetValue(Vector2.zero);
        Engine.Boot("Main");
        Run(30);
    }

    public void Dispose()
    {
        // On some systems a folder cannot be deleted while it is the current directory, so the
        // directory moves out first.
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(folder, true);
    }

    protected static GameObject Player => GameObject.Find("Player");
    protected static Rigidbody Body => Player.GetComponent<Rigidbody>();
    protected static MovmentController Movment => Player.GetComponent<MovmentController>();

    protected static T Of<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    protected static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) {
            Engine.Frame();
        }
    }

    protected static void Press(InputAction action)
    {
        action.Press();
        action.Release();
    }

    protected static void Place(Vector3 position)
    {
        Body.position = position;
        Body.velocity = Vector3.zero;
    }
}
