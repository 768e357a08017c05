/*
 * Places the player, or a bare box body, at fixed spots of the course scene, runs a set number of
 * frames and checks what each course piece did to bodies, colours, effects and followers.
 */
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

public class CourseTests : Game
{
    [Fact]
    public void TheCheckpointTurnsActiveAndMovesTheSpawnPoint()
    {
        Place(new Vector3(0f, 1f, 35f));
        Run(2);
        // Exact equality: the spawn point is the fixed vector 0.2 above where the player was put.
        Assert.True(Player.GetComponent<PlayerController>().SpawnPoint == new Vector3(0f, 1.2f, 35f));
        Assert.Equal(new Color(0f, 1f, 0f), Of<MeshRenderer>("GlowObject").material.color);
        Assert.Equal(new Vector4(0, 1, 0, 1), Of<VisualEffect>("ParticlesVFX").GetVector4("Color"));
    }

    [Fact]
    public void OnlyAnObjectNamedPlayerActivatesTheCheckpoint()
    {
        // The same spot as the test above, but the box is named Crate, so the platform and
        // particles must stay red.
        Crate(new Vector3(0f, 1f, 35f));
        Run(2);
        Assert.Equal(new Color(1f, 0f, 0f), Of<MeshRenderer>("Platform").material.color);
        Assert.Equal(new Vector4(1, 0, 0, 1), Of<VisualEffect>("ParticlesVFX").GetVector4("Color"));
    }

    [Fact]
    public void TheBoostPadSetsTheSpeedAlongItsUpAndKeepsTheRest()
    {
        Place(new Vector3(0f, 1f, 45f));
        Body.velocity = new Vector3(0f, 0f, 3f);
        Run(1);
        // Up speed must be exactly 12 to three places after one frame, while the forward 3 need
        // only stay between 2 and 3.
        Assert.Equal(12f, Body.velocity.y, 3);
        Assert.InRange(Body.velocity.z, 2f, 3f);
    }

    [Fact]
    public void ZeroGravityDrawsBodiesToItsAxisKeepingTheirSpeedAlongIt()
    {
        Rigidbody crate = Crate(new Vector3(2f, 1f, 78f));
        crate.velocity = Vector3.forward;
        Run(150);
        Assert.False(crate.useGravity);
        // Kept forward speed 1 carries z from 78 to about 81 over the 150 frames, while x and y
        // are drawn to the axis at 0 and 3.
        Assert.True((crate.position - new Vector3(0f, 3f, 81f)).magnitude < 0.2f);
        // A crate made and destroyed inside the zone must not upset it; the trigger step skips
        // exit messages for pairs with a destroyed side.
        Object.Destroy(Crate(new Vector3(0f, 3f, 80f)).gameObject);
        crate.position = new Vector3(0f, 3f, 90f);
        Run(2);
        Assert.True(crate.useGravity);
    }

    [Fact]
    public void TheMovingPlatformWaitsAtEachStopAndCarriesThePlayer()
    {
        GameObject platform = GameObject.Find("MovingPlatform");
        Vector3 stop = GameObject.Find("StopB").transform.position;
        Place(platform.transform.position + 1.5f * Vector3.up);
        float carried = 0f;
        for (int i = 0; i < 400 && platform.transform.position != stop; i++) {
            Run(1);
            carried = Mathf.Max(carried, Body.velocity.x);
        }
        Run(2);
        Assert.Equal(1f, Of<MovingPlatform>("Mover").stopTimer, 1);
        Assert.InRange(Player.transform.position.x, 3f, 5f);
        Assert.True(carried > 0.15f);
        // Still on the stop 47 frames after arriving, off it 10 frames later.
        Run(45);
        Assert.True(platform.transform.position == stop);
        Run(10);
        Assert.True(platform.transform.position.x < 3.99f);
    }

    [Fact]
    public void TheRotatingWallTurnsAngularVelocityDegreesASecond()
    {
        Transform wall = GameObject.Find("RotatingWall").transform;
        Vector3 before = wall.forward;
        Run(50);
        Assert.Equal(45f, Vector3.Angle(before, wall.forward), 1);
        // Exact world up means the wall turns only about the vertical.
        Assert.True(wall.up == Vector3.up);
    }

    [Fact]
    public void FollowersCopyThePlayerAndTheCamera()
    {
        Place(new Vector3(1f, 1f, 5f));
        Scenes.Look.SetValue(new Vector2(20f, 10f));
        Run(3);
        Assert.True(GameObject.Find("Shadow").transform.position == Player.transform.position);
        Assert.True(GameObject.Find("AmbientParticles").transform.position == new Vector3(1f, 0f, 5f));
        Assert.Equal(Camera.main.transform.rotation.eulerAngles, GameObject.Find("Compass").transform.rotation.eulerAngles);
    }

    static Rigidbody Crate(Vector3 position)
    {
        GameObject crate = new GameObject("Crate");
        crate.transform.position = position;
        crate.AddComponent<BoxCollider>();
        return crate.AddComponent<Rigidbody>();
    }
}
