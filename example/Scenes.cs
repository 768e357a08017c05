/*
 * Registers two scene builders with Engine and holds the five input actions that Program drives.
 * BuildMain lays out a course along +z on a ground box, then the player with its controllers,
 * camera, config and reflected action fields, then helper objects that follow the player. BuildEnd
 * makes the objects that Program and LoadScores look up by name, plus a score-row template. Box,
 * Child and Data are small factories shared by both builders. The builders run inside Engine.Load,
 * so whatever they create belongs to the scene being loaded.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using UnityEngine.VFX;

/// <summary>
/// The host's part: builds the two scenes in code with the values a scene file would hold, and
/// makes the input actions that the project's input asset would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Static, so the same instances are read by Program and bound again by Set each time Main is
    /// built.
    /// </summary>
    public static readonly InputAction Movement = new InputAction("Movement");
    public static readonly InputAction Look = new InputAction("Look");
    public static readonly InputAction Jump = new InputAction("Jump");
    public static readonly InputAction GrabSlide = new InputAction("GrabSlide");
    public static readonly InputAction Respawn = new InputAction("Respawn");

    public static void Register()
    {
        // These names must match Engine.Boot("Main"), the Endgame's EndScreen "End" and the
        // LevelManager's mainScene "Main".
        Engine.AddScene("Main", BuildMain);
        Engine.AddScene("End", BuildEnd);
    }

    static void BuildMain()
    {
        // The same asset is used for movment.defaultWallBehaviour below, so surfaces without a
        // Wall behave like the floor: standable, not runnable, with a 45 degree sliding angle.
        WallData ground = Data(true, false, false, 45f);
        // The centre y of -0.5 with height 1 puts the top face at y 0; the ground spans x -10 to
        // 10 and z -10 to 130.
        Box("Ground", new Vector3(0f, -0.5f, 60f), new Vector3(20f, 1f, 140f)).AddComponent<Wall>().data = ground;
        // Spans x 3 to 4, y 0 to 6 and z 10 to 26, so its inner face is at x 3. Data(false, true,
        // true) makes it runnable and sticky, and ResetsJump too.
        Box("RunWall", new Vector3(3.5f, 3f, 18f), new Vector3(1f, 6f, 16f)).AddComponent<Wall>().data = Data(false, true, true, 45f);

        // A trigger, so the player passes through it. Its child objects get the renderers and
        // VisualEffect that the Checkpoint fields point at.
        GameObject checkpoint = Box("Checkpoint", new Vector3(0f, 0f, 35f), new Vector3(4f, 2f, 4f), true);
        Checkpoint point = checkpoint.AddComponent<Checkpoint>();
        point.Active = new Color(0f, 1f, 0f);
        point.Inactive = new Color(1f, 0f, 0f);
        point.platformMaterial = new Material();
        point.glowMaterial = new Material();
        point.Platform = Child("Platform", checkpoint);
        point.Platform.AddComponent<MeshRenderer>();
        point.GlowObject = Child("GlowObject", checkpoint);
        point.GlowObject.AddComponent<MeshRenderer>();
        point.ParticlesVFX = Child("ParticlesVFX", checkpoint);
        point.ParticlesVFX.AddComponent<VisualEffect>();

        Box("Boostpad", new Vector3(0f, 0f, 45f), new Vector3(3f, 0.5f, 3f), true).AddComponent<Boostpad>().Strength = 12f;

        // The two stops are root objects 8 units apart along x at z 55, and the platform starts on
        // StopA.
        MovingPlatform mover = new GameObject("Mover").AddComponent<MovingPlatform>();
        mover.platform = Box("MovingPlatform", new Vector3(-4f, 0.5f, 55f), new Vector3(3f, 1f, 3f));
        mover.stops.Add(new Stop { transform = Child("StopA", null, new Vector3(-4f, 0.5f, 55f)).transform, travelSpeed = 3f, targetTime = 0.3f, stopTime = 1f });
        mover.stops.Add(new Stop { transform = Child("StopB", null, new Vector3(4f, 0.5f, 55f)).transform, travelSpeed = 3f, targetTime = 0.3f, stopTime = 1f });

        RotatingWall rotating = Box("RotatingWall", new Vector3(-6f, 2f, 65f), new Vector3(6f, 4f, 0.5f)).AddComponent<RotatingWall>();
        rotating.axis = Vector3.up;
        rotating.angularVelocity = 45f;

        Box("ZeroGravity", new Vector3(0f, 3f, 80f), new Vector3(6f, 6f, 10f), true).AddComponent<ZeroGravity>();
        // A trigger enclosing the whole course, x -15 to 15, y -5 to 25 and z -15 to 135.
        GameObject area = Box("PlayArea", new Vector3(0f, 10f, 60f), new Vector3(30f, 30f, 150f), true);
        area.layer = 12;

        GameObject volume = new GameObject("PostProcessing");
        Volume post = volume.AddComponent<Volume>();
        // The profile is made in code and given the three overrides that Program.Status reads with
        // TryGet.
        post.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        post.profile.Add<FilmGrain>();
        post.profile.Add<LensDistortion>();
        post.profile.Add<Vignette>();

        new GameObject("Timer").AddComponent<GameTimer>();

        GameObject player = new GameObject("Player");
        // SpawnPoint is copied from this position below, before any frame moves the body, so a
        // respawn returns to (0, 1, 0).
        player.transform.position = new Vector3(0f, 1f, 0f);
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        PlayerController controller = player.AddComponent<PlayerController>();
        MovmentController movment = player.AddComponent<MovmentController>();
        AnimationController animation = player.AddComponent<AnimationController>();
        // Half a unit above the player's origin and tagged MainCamera, so Camera.main finds it.
        GameObject camera = Child("Camera", player, new Vector3(0f, 0.5f, 0f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        controller.animationController = animation;
        controller.SpawnPoint = player.transform.position;
        // The field names are spelled as the scripts declare them. A name that does not match
        // makes GetField return null, and Set throws NullReferenceException while the scene is
        // being built.
        Set(controller, "RespawnRefernce", Respawn);
        animation.playerController = controller;
        animation.PostProcessingVolume = post;
        movment.defaultWallBehaviour = ground;
        Set(movment, "Movement", Movement);
        Set(movment, "Look", Look);
        Set(movment, "Jump", Jump);
        Set(movment, "GrabSlide", GrabSlide);
        movment.MovmentConfig = new MovmentConfig {
            LookSensitivity = 1f, SprintSpeed = 10f, WalkSpeed = 6f, Acceleration = 10f, AirborneAcceleration = 3f,
            GroundedDrag = 1f, AirDrag = 0.1f, SlidingDrag = 0.3f,
            JumpPower = 6f, WallJumpPower = new Vector3(4f, 6f, 2f), AirJumpPower = new Vector3(3f, 5f, 3f),
            JumpCooldown = 0.2f, JumpPitty = 0.2f, AirJumps = 2,
            WallGrip = 0.5f, FlatThreshold = 0.1f,
            SlidingHeight = 1f, StandingHeight = 2f, AirborneHeight = 1.5f,
            ViewRollSpeed = 40f, CrouchSpeed = 4f };

        // Spans z 94 to 96. EndScreen names the scene registered in Register.
        Endgame end = Box("Finish", new Vector3(0f, 3f, 95f), new Vector3(6f, 6f, 2f), true).AddComponent<Endgame>();
        end.EndScreen = "End";
        end.player = player;

        GameObject shadow = new GameObject("Shadow");
        // Kinematic, so physics does not move it; TrackPosition places it from the player's
        // transform.
        shadow.AddComponent<Rigidbody>().isKinematic = true;
        shadow.AddComponent<TrackPosition>().target = player.transform;
        new GameObject("Compass").AddComponent<TrackRotation>().target = camera.transform;
        new GameObject("AmbientParticles").AddComponent<AmbientParticles>().player = controller;
    }

    static void BuildEnd()
    {
        // Created with typeof(RectTransform), so these UI objects get a RectTransform instead of a
        // plain Transform.
        new GameObject("TimeValue", typeof(RectTransform)).AddComponent<Text>();
        new GameObject("NameInput", typeof(RectTransform)).AddComponent<InputField>();
        new GameObject("SaveButton", typeof(RectTransform));
        new GameObject("LevelManager").AddComponent<LevelManager>().mainScene = "Main";

        // The row template stays a root object of the End scene, not under Leaderboard, so the row
        // list in Program.Status does not count it.
        GameObject row = new GameObject("ScoreEntry", typeof(RectTransform));
        Child("Border", row);
        Child("Rank", row).AddComponent<Text>();
        Child("Name", row).AddComponent<Text>();
        Child("Time", row).AddComponent<Text>();

        LoadScores scores = new GameObject("Leaderboard", typeof(RectTransform)).AddComponent<LoadScores>();
        // Find succeeds because both objects were created just above and are active.
        scores.NameInput = GameObject.Find("NameInput");
        scores.SaveButton = GameObject.Find("SaveButton");
        scores.ScoreEntryPrefab = row;
    }

    static WallData Data(bool canStand, bool canRun, bool sticky, float slidingAngle)
    {
        WallData data = ScriptableObject.CreateInstance<WallData>();
        data.CanStand = canStand;
        data.CanRun = canRun;
        data.Sticky = sticky;
        // ResetsJump follows canRun, so within this file every runnable wall resets jumps and no
        // other wall does.
        data.ResetsJump = canRun;
        data.SlidingAngle = slidingAngle;
        return data;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = trigger;
        return box;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition = default)
    {
        // The child's transform type copies its parent's, so Rank under ScoreEntry gets a
        // RectTransform; with a null parent it gets a plain Transform.
        GameObject child = new GameObject(name, parent?.transform.GetType() ?? typeof(Transform));
        // With worldPositionStays false, the local position set next is kept as given. With no
        // parent, local and world positions are the same.
        child.transform.SetParent(parent?.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>Sets a private [SerializeField] reference as the scene file would.</summary>
    static void Set(object target, string field, InputAction action)
    {
        // The field must be a non-public instance field of the object's own type, or GetField
        // returns null and SetValue throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, InputActionReference.Create(action));
    }
}
