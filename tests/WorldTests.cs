/*
 * Checks the player's animation and camera poses and the physics walker's speed, drag and jump
 * cooldown. It also checks a wandering chick that can be carried, a moving platform, follower
 * objects and a position changer. Timing is done by stepping frames with Engine.Step or "wait".
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldTests
{
    static Animator Anim => Play.Get<Animator>(Play.Player + "/Model");

    [Fact]
    public void PosesFollowMovementAndCarryAndVChangesTheView()
    {
        Play.Join();
        Assert.True(Anim.GetBool("idle"));
        Play.Run("hold W", "wait");
        Assert.True(Anim.GetBool("walk"));
        Play.Run("hold LeftShift", "wait");
        Assert.True(Anim.GetBool("run"));
        // Holding shift while walking switches from walk to run, and stopping returns to idle.
        Assert.False(Anim.GetBool("walk"));
        Play.Run("release W", "wait");
        Assert.True(Anim.GetBool("idle"));
        Assert.False(Anim.GetBool("run"));
        // C switches to the sitting pose and lowers the camera parent to 0.57; a jump then clears
        // the sit.
        Play.Run("key C", "release LeftShift", "wait 10");
        Assert.True(Anim.GetBool("idleSit"));
        Assert.Equal(0.57f, Play.Find(Play.Player + "/CamRoot/CamParent").transform.localPosition.y, 2);
        Play.Run("key Space");
        Assert.True(Anim.GetBool("jump"));
        Assert.False(Anim.GetBool("idleSit"));
        Play.Run("wait 60");
        Play.Aim("Box");
        Play.Run("key E");
        Assert.True(Anim.GetBool("idleToPlate"));
        Play.Run("key V", "wait 10");
        // V moves the camera to an offset behind and above the player.
        Assert.Equal(new Vector3(0.56f, 0.5f, -1.25f), Play.Cam.localPosition);
    }

    [Fact]
    public void WalkerIsPushedCappedSlowedOnTheGroundAndJumpsAfterItsCooldown()
    {
        Play.Join();
        var body = Play.Get<Rigidbody>("SPBody");
        var walker = Play.Get<SPController>("SPBody");
        Play.Run("hold W", "wait 30");
        // After 30 frames of W, the walker's speed is capped at 7, and ground contact sets drag to
        // 5.
        Assert.Equal(7, body.velocity.z, 2);
        Assert.True(walker.grounded);
        Assert.Equal(5, body.drag);
        Play.Run("release W", "hold Space", "wait");
        Assert.True(body.velocity.y > 5);
        Play.Run("wait 5");
        Assert.False(walker.grounded);
        // In the air, drag is dropped to 0.
        Assert.Equal(0, body.drag);
        float top = 0;
        int jumps = 0;
        for (int i = 0; i < 100; i++, Engine.Step())
        {
            if (body.velocity.y > 5.5f) jumps++;
            top = System.Math.Max(top, body.transform.position.y);
        }
        Assert.True(top > 2.5f);
        // Over 100 frames of holding Space, the walker jumps at most twice, and the cooldown keeps
        // it from jumping every frame it lands.
        Assert.InRange(jumps, 1, 2);
    }

    [Fact]
    public void ChickWandersIdlesInTheHandAndWandersAgain()
    {
        Play.Join();
        var chick = Play.Find("Chick");
        var agent = chick.GetComponent<NavMeshAgent>();
        var animator = chick.GetComponent<Animator>();
        Vector3 start = chick.transform.position;
        // The chick starts wandering only after some idle time, so the test waits up to 600 frames
        // for its Walk flag.
        for (int i = 0; i < 600 && !animator.GetBool("Walk"); i++) Engine.Step();
        Assert.True(animator.GetBool("Walk"));
        Play.Run("wait 5");
        Assert.NotEqual(start, chick.transform.position);

        // The chick keeps moving, so the test tries the approach, aim and E press up to five times
        // until the chick is in hand.
        for (int i = 0; i < 5 && chick.transform.parent == null; i++)
        {
            Play.WalkTo(chick.transform.position, 3);
            Play.Aim(chick.transform.position + new Vector3(0, 0.25f, 0));
            Play.Run("key E");
        }
        Assert.Equal(Play.Find(Play.Player + "/CamRoot/CamParent/PlayerCam/Hand").transform, chick.transform.parent);
        // In hand, the chick's NavMeshAgent is disabled and it idles; dropping it re-enables the
        // agent, and it wanders off again within 600 frames.
        Assert.False(agent.enabled);
        Assert.True(animator.GetBool("Idle"));

        Play.Run("key E", "wait 30");
        Assert.Null(chick.transform.parent);
        Assert.True(agent.enabled);
        Assert.False(animator.GetBool("Idle"));
        Vector3 dropped = chick.transform.position;
        Play.Run("wait 600");
        Assert.NotEqual(dropped, chick.transform.position);
    }

    [Fact]
    public void PlatformCarriesThePlayerWhileOnIt()
    {
        Play.Join();
        Play.WalkTo(Play.Find("Platform").transform.position, 0.5f);
        // Standing on the platform parents the body to it; walking off for 60 frames removes the
        // parent.
        Assert.Equal(Play.Find("Platform").transform, Play.Body.parent);
        Play.Run("key W 60");
        Assert.Null(Play.Body.parent);
    }

    [Fact]
    public void FollowersCopyTheirTargetAndACarFollowerLeavesTheCar()
    {
        Play.Join();
        var follower = Play.Find("CarFollower").transform;
        Assert.Null(follower.parent);
        // At start the car follower has no parent and sits on the car's position.
        Assert.Equal(Play.Find("Car").transform.position, follower.position);
        Assert.True(Play.Get<followwer>(Play.Player + "/CamRoot").enabled);
        Play.Run("key W 10");
        // CamRoot is moved onto the body's position each frame, so the two still match after the
        // player walks.
        Assert.Equal(Play.Body.position, Play.Find(Play.Player + "/CamRoot").transform.position);
    }

    [Fact]
    public void PosChangerMovesItsMeshLocally()
    {
        Play.Start();
        // ChangePos applies the given offset in local space, which leaves the mesh at (20, 1, 0)
        // in world space.
        Play.Run("click PosChanger ChangePos 0,1,0");
        Assert.Equal(new Vector3(20, 1, 0), Play.Find("PosChangerMesh").transform.position);
    }
}
