/*
 * Feeds input values and button presses to the player, or places it near walls, then checks its
 * speed, pose, collider, grounding, respawn and death effect after counted frames.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Xunit;

public class PlayerTests : Game
{
    [Fact]
    public void SprintsForwardFasterThanItWalksBack()
    {
        Scenes.Movement.SetValue(new Vector2(0f, 1f));
        Run(100);
        float forward = Body.velocity.z;
        Scenes.Movement.SetValue(new Vector2(0f, -1f));
        Run(100);
        Assert.InRange(forward, 8f, 10f);
        Assert.InRange(-Body.velocity.z, 4.5f, 6f);
    }

    [Fact]
    public void LookTurnsTheBodyAndPitchesTheCameraNoFurtherThan90()
    {
        Scenes.Look.SetValue(new Vector2(30f, 120f));
        Run(1);
        Assert.Equal(30f, Player.transform.rotation.eulerAngles.y, 1);
        // A pitch input of 120 in one frame ends at 90 on the camera, while the yaw of 30 turns
        // the body.
        Assert.Equal(90f, Camera.main.transform.localRotation.eulerAngles.x, 1);
    }

    [Fact]
    public void JumpsFromTheGroundOnceACooldownAndLands()
    {
        // Two presses before one frame must give a single jump of 5 to 6 up, not two stacked.
        Press(Scenes.Jump);
        Press(Scenes.Jump);
        Run(1);
        Assert.InRange(Body.velocity.y, 5f, 6f);
        Run(10);
        Assert.False(Movment.Grounded);
        Run(100);
        Assert.True(Movment.Grounded);
    }

    [Fact]
    public void AirJumpsRunOutAndAResetsJumpWallGivesThemBack()
    {
        Place(new Vector3(0f, 10f, 0f));
        Assert.True(Kick().y > 4f);
        Assert.True(Kick().y > 4f);
        // The kick includes one frame of gravity, so a press that adds nothing shows as a negative
        // y.
        Assert.True(Kick().y < 0f);
        Place(new Vector3(2.5f, 4f, 18f));
        Run(1);
        Assert.True(Kick().y > 4f);
    }

    [Fact]
    public void WallJumpsAwayFromTheWallAlsoJustAfterLeavingIt()
    {
        Place(new Vector3(2.5f, 4f, 18f));
        Run(2);
        // Moving to x 0 leaves the wall; two frames later the jump still pushes toward negative x,
        // and the next press barely sideways.
        Place(new Vector3(0f, 4f, 18f));
        Run(2);
        Assert.True(Kick().x < -3f);
        Assert.True(Kick().x > -0.5f);
    }

    [Fact]
    public void SlidingLowersThePlayerAndOnlyDragSlowsIt()
    {
        Scenes.Movement.SetValue(new Vector2(0f, 1f));
        Run(100);
        Scenes.GrabSlide.Press();
        Run(50);
        Assert.Equal(1f, Player.GetComponent<CapsuleCollider>().height, 2);
        // Sliding from the 8 to 10 sprint, 50 frames leave 6 to 8.5 forward; after release the
        // speed climbs back above 8.5.
        Assert.InRange(Body.velocity.z, 6f, 8.5f);
        Scenes.GrabSlide.Release();
        Run(50);
        Assert.Equal(2f, Player.GetComponent<CapsuleCollider>().height, 2);
        Assert.True(Body.velocity.z > 8.5f);
    }

    [Fact]
    public void WallRunsBesideARunWallWithGripAndCameraRoll()
    {
        Place(new Vector3(2.5f, 4f, 18f));
        Run(30);
        Assert.True(Movment.WallRunning);
        Assert.InRange(Body.velocity.y, -4f, -1f);
        Assert.InRange(Camera.main.transform.localRotation.eulerAngles.z, 5f, 10.1f);
    }

    [Fact]
    public void ASurfaceThatCannotBeStoodOnIsNoGround()
    {
        Place(new Vector3(3.5f, 7f, 18f));
        Run(20);
        // The player rests between 6.5 and 7 high on that surface yet is not grounded.
        Assert.InRange(Player.transform.position.y, 6.5f, 7f);
        Assert.False(Movment.Grounded);
    }

    [Fact]
    public void LeavingThePlayAreaOrRespawnSendsThePlayerBackToSpawn()
    {
        Place(new Vector3(0f, -30f, 10f));
        Run(60);
        // From y -30 the player is back within 0.3 of (0, 1, 0) in 60 frames; pressing Respawn
        // does the same from (5, 1, 5).
        Assert.True((Player.transform.position - new Vector3(0f, 1f, 0f)).magnitude < 0.3f);
        Place(new Vector3(5f, 1f, 5f));
        Press(Scenes.Respawn);
        Run(60);
        Assert.True((Player.transform.position - new Vector3(0f, 1f, 0f)).magnitude < 0.3f);
    }

    [Fact]
    public void AnImmortalPlayerIsNotSentBack()
    {
        Player.GetComponent<PlayerController>().Immortal = true;
        Place(new Vector3(0f, -30f, 10f));
        Run(60);
        Assert.True(Player.transform.position.y < -30f);
    }

    [Fact]
    public void DeathEffectAnimatesForAboutASecondThenResetsAndCallsBackOnce()
    {
        int calls = 0;
        Player.GetComponent<AnimationController>().DeathEffect(() => calls++);
        VolumeProfile profile = Of<Volume>("PostProcessing").profile;
        profile.TryGet(out FilmGrain grain);
        profile.TryGet(out LensDistortion lens);
        profile.TryGet(out Vignette vignette);
        // At 45 frames the effect is under way with no callback; by 55 the callback has run once
        // and the values are back to 0, 0, 1 and 0.
        Run(45);
        Assert.Equal(0, calls);
        Assert.True(grain.intensity.value > 1.5f && lens.intensity.value < -0.5f && vignette.intensity.value > 0f);
        Run(10);
        Assert.Equal(1, calls);
        Assert.Equal(new[] { 0f, 0f, 1f, 0f }, new[] { grain.intensity.value, lens.intensity.value, lens.scale.value, vignette.intensity.value });
    }

    /// <summary>Presses Jump in the air and gives what it added to the velocity.</summary>
    Vector3 Kick()
    {
        Vector3 before = Body.velocity;
        Press(Scenes.Jump);
        Run(1);
        Vector3 kick = Body.velocity - before;
        // Eleven more frames pass after the measured one, so calls in a row press Jump 12 frames
        // apart.
        Run(11);
        return kick;
    }
}
