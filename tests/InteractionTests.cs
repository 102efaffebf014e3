/*
 * Covers world interactions: doors, felling and cutting wood, carrying, throwing and placing
 * items, and stacking plates. Most tests aim with Play.Aim and press E or the mouse buttons, then
 * count scene objects by name through Engine.Objects to see what was spawned or removed. The
 * CutLog and PickPlates helpers chain these steps, so later tests can depend on a cutter that has
 * already produced its plates.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class InteractionTests
{
    const string Hand = Play.Player + "/CamRoot/CamParent/PlayerCam/Hand";
    const string LogHolder = Play.Player + "/CamRoot/CamParent/PlayerCam/LogHolder";
    const string PlateHolder = Play.Player + "/CamRoot/CamParent/PlayerCam/PlateHolder";

    [Fact]
    public void DoorOpensOverASecondAndClosesAgain()
    {
        Play.Join();
        var door = Play.Get<DoorManager>("HouseDoor");
        // Twenty frames in, the door is open but still turning; after 50 frames it has finished at
        // 90 degrees.
        Play.Run("key E", "wait 20");
        Assert.True(door.isOpen);
        Assert.True(door.inAction);
        Play.Run("wait 30");
        Assert.False(door.inAction);
        Assert.Equal(90, door.transform.localEulerAngles.y, 2);
        Play.Run("key E", "wait 50");
        Assert.False(door.isOpen);
        Assert.Equal(0, door.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void DoorsTurnByTheirKind()
    {
        Play.Join();
        Play.Get<DoorManager>("HouseDoorLeft").OpenCloseDoor();
        var car = Play.Get<DoorManager>("CarDoor");
        car.OpenCloseDoor();
        Play.Run("wait 50");
        // The left house door turns to 270 on y, while the car door turns to 270 on its x axis
        // instead.
        Assert.Equal(270, Play.Find("HouseDoorLeft").transform.localEulerAngles.y, 2);
        Assert.Equal(270, car.transform.localEulerAngles.x, 2);
        car.OpenCloseDoor();
        Play.Run("wait 50");
        Assert.Equal(357.877f, car.transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void DoorIgnoresItsOwnStateAndSyncsOnlyWhenNoTweenRuns()
    {
        Play.Join();
        var door = Play.Get<DoorManager>("HouseDoor");
        // An RPC asking for the closed state the door already has starts no tween.
        door.photonView.RPC("SyncOpenDoor", RpcTarget.All, false);
        Assert.False(door.inAction);
        // A read stream whose first value is true starts the opening tween.
        door.OnPhotonSerializeView(new PhotonStream(false, new object[] { true, false }), default);
        Assert.True(door.inAction);
        // This read arrives while the tween runs: isOpen ends false, yet the rotation still
        // reaches 90 degrees.
        door.OnPhotonSerializeView(new PhotonStream(false, new object[] { false, false }), default);
        Play.Run("wait 50");
        Assert.False(door.isOpen);
        Assert.Equal(90, door.transform.localEulerAngles.y, 2);
        var stream = new PhotonStream(true, null);
        door.OnPhotonSerializeView(stream, default);
        // When writing, the door sends its isOpen value first.
        Assert.Equal(false, stream.ReceiveNext());
    }

    [Fact]
    public void AxeFellsTheTreeAndTheTrunkBecomesOneLogPerMarker()
    {
        Play.Join();
        Play.Menu("MainSelector 1");
        Assert.Equal(State.axe, Play.Me.state);
        Play.Aim("Tree");
        // Holding Mouse0 at the tree plays the hit animation; after about 30 more frames the tree
        // hides and one LogParent spawns.
        Play.Run("hold Mouse0", "wait");
        Assert.True(Play.Find(Play.Player + "/CamRoot/CamParent/PlayerCam/Axe").activeSelf);
        Assert.True(Play.Get<Animator>(Play.Player + "/Model").GetBool("idleToHit"));
        Play.Run("wait 30", "release Mouse0");
        Assert.False(Play.Find("Tree").activeSelf);
        Assert.Equal(1, Play.Count("LogParent(Clone)"));
        Play.Run("wait 100");
        // After 100 more frames, the LogParent has been replaced by three logs resting at a height
        // of 0.2.
        Assert.Equal(0, Play.Count("LogParent(Clone)"));
        Assert.Equal(3, Play.Count("Log(Clone)"));
        Assert.All(Engine.Objects.Where(o => o.name == "Log(Clone)"), log => Assert.Equal(0.2f, log.transform.position.y, 2));
    }

    [Fact]
    public void DestroyToolHidesWhatItHits()
    {
        Play.Join();
        Play.Menu("MainSelector 2");
        Play.Aim("Rock");
        Play.Run("key Mouse0", "wait 30");
        Assert.False(Play.Find("Rock").activeSelf);
    }

    [Fact]
    public void ItemsAreCarriedDroppedThrownAndPushed()
    {
        Play.Join();
        var box = Play.Find("Box");
        Play.Aim("Box");
        Play.Run("key E");
        Assert.Equal(Play.Find(Hand).transform, box.transform.parent);
        Assert.Equal(State.pick, Play.Me.state);
        Play.Run("key E", "wait 30");
        Assert.Null(box.transform.parent);
        Assert.Equal("pickuble", box.tag);
        // A dropped item gets back its pickuble tag and comes to rest at a height of 0.3.
        Assert.Equal(0.3f, box.transform.position.y, 2);

        float highest = 0;
        Play.Aim(new Vector3(box.transform.position.x, 1.3f, box.transform.position.z));
        Play.Run("hold W");
        // Walking into the box for 40 frames while recording its highest point shows that the
        // player pushes it up off its resting height.
        for (int i = 0; i < 40; i++, Engine.Step()) highest = System.Math.Max(highest, box.transform.position.y);
        Play.Run("release W");
        Assert.True(highest > 0.31f);

        var log = Play.Find("Log");
        Play.Aim("Log");
        Play.Run("key E");
        Assert.Equal(Play.Find(LogHolder).transform, log.transform.parent);
        // Aiming one unit up and forward throws the log instead of dropping it, so it leaves
        // faster than 5 units per second.
        Play.Aim(Play.Cam.position + new Vector3(0, 1, 1));
        Play.Run("key E", "wait");
        Assert.Null(log.transform.parent);
        Assert.True(log.GetComponent<Rigidbody>().velocity.magnitude > 5);
        Assert.Equal(State.idle, Play.Me.state);
    }

    /// <summary>Carries the scene's log to the cutter and waits until its three plates are out.</summary>
    static void CutLog(string log)
    {
        Play.Aim(log);
        Play.Run("key E");
        // WalkTo stops about three units short of the cutter's position, and the cutter is aimed
        // at afterwards.
        Play.WalkTo(Play.Find("Cutter").transform.position, 3);
        Play.Aim("Cutter");
        Play.Run("key E");
    }

    [Fact]
    public void CutterTurnsACarriedLogIntoThreePlatesOneASecond()
    {
        Play.Join();
        CutLog("Log");
        var cutter = Play.Get<CutterManager>("Cutter");
        Assert.True(cutter.inAction);
        // While cutting, the cutter loses its Cutter tag, so it takes no second log until all
        // three plates are out.
        Assert.Equal("Untagged", cutter.tag);
        Assert.Equal(0, Play.Count("Log"));
        // Plates come out at 100, 150 and 200 frames after the log goes in.
        Play.Run("wait 100");
        Assert.Equal(1, Play.Count("Plate(Clone)"));
        Play.Run("wait 50");
        Assert.Equal(2, Play.Count("Plate(Clone)"));
        Play.Run("wait 50");
        Assert.Equal(3, Play.Count("Plate(Clone)"));
        Assert.False(cutter.inAction);
        Assert.Equal("Cutter", cutter.tag);
    }

    static void PickPlates(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Only loose plates with no parent are targeted, so a plate that is already stacked is
            // never aimed at again.
            Play.Aim(Engine.Objects.First(o => o.name == "Plate(Clone)" && o.transform.parent == null).transform.position);
            Play.Run("key E");
        }
    }

    [Fact]
    public void PlatesStackInSlotOrderAndTheThrownStackGivesThemBack()
    {
        Play.Join();
        CutLog("Log");
        Play.Run("wait 250");
        PickPlates(3);
        var pick = Play.Get<PickUpMechanic>(Play.Player + "/_AllManager");
        // The three plates fill the first three of the six slots in order.
        Assert.Equal(new[] { 1, 1, 1, 0, 0, 0 }, pick.plateSlots.Select(s => s.transform.childCount));
        Assert.Equal(State.pickPlate, Play.Me.state);
        // The seventh child of PlateHolder is the stack parent, and it is kept to check what
        // happens to it after the throw.
        var holder = Play.Find(PlateHolder).transform.GetChild(6).gameObject;

        Play.Aim(Play.Cam.position + new Vector3(0, 1, 1));
        Play.Run("key E", "wait 20");
        // The whole stack parent is thrown with its plates, and a new StackParent takes its place
        // in the holder.
        Assert.Null(holder.transform.parent);
        Assert.Equal(3, holder.transform.childCount);
        Assert.Equal(State.idle, Play.Me.state);
        Assert.Equal("StackParent(Clone)", Play.Find(PlateHolder).transform.GetChild(6).name);
        Assert.NotEqual(holder, Play.Find(PlateHolder).transform.GetChild(6).gameObject);

        Play.Run("wait 60");
        // Sixty frames after landing, the thrown plates are tagged Plate again and use trigger
        // colliders.
        Assert.All(Enumerable.Range(0, 3).Select(holder.transform.GetChild), p => Assert.Equal("Plate", p.tag));
        Assert.True(holder.transform.GetChild(0).GetComponent<BoxCollider>().isTrigger);
        Play.WalkTo(holder.transform.position, 2);
        for (int i = 0; i < 3; i++)
        {
            // Each pass aims just above the top plate, that is, the stack's last child, so the
            // plates are taken back from the top down.
            Play.Aim(holder.transform.GetChild(holder.transform.childCount - 1).position + new Vector3(0, 0.05f, 0));
            Play.Run("key E");
        }
        Play.Run("wait 5");
        // Five frames after the last plate is taken, the empty stack hides; about 110 frames later
        // it is destroyed, and Unity's overloaded == then reports it as null.
        Assert.False(holder.activeSelf);
        Play.Run("wait 110");
        Assert.True(holder == null);
    }

    [Fact]
    public void StackColliderGrowsWithEveryItem()
    {
        Play.Join();
        var stack = Play.Find(PlateHolder).transform.GetChild(6);
        var col = stack.GetComponent<BoxCollider>();
        float height = 0;
        for (int i = 0; i < 6; i++)
        {
            // Each added child raises the stack's collider height, which must go strictly higher
            // than the previous value.
            new GameObject("Plate").transform.SetParent(stack);
            Engine.Step();
            Assert.True(col.size.y > height);
            height = col.size.y;
        }
    }

    [Fact]
    public void StackIsFullOnlyWhenTheLastSlotIsFilledAndIsPlacedByRightClick()
    {
        Play.Join();
        Play.Menu("MainSelector 1");
        Play.Aim("Tree");
        // Felling the tree gives a second log, Log(Clone), so two cuts supply the six plates the
        // stack needs.
        Play.Run("key Mouse0", "wait 130", "key Tab");
        CutLog("Log");
        Play.Run("wait 250");
        CutLog("Log(Clone)");
        Play.Run("wait 250");
        var pick = Play.Get<PickUpMechanic>(Play.Player + "/_AllManager");
        PickPlates(5);
        // Five plates leave the last slot empty, so the stack is not yet full; the sixth plate
        // makes it full.
        Assert.False(pick.stackFull);
        PickPlates(1);
        Assert.All(pick.plateSlots, s => Assert.Equal(1, s.transform.childCount));
        Assert.True(pick.stackFull);

        var marker = Play.Find(Play.Player + "/GroundMarker").transform;
        Play.Aim(Play.Body.position + new Vector3(-1.5f, 0, 0));
        // Left-clicking while the right button is held places the full stack at the ground marker.
        Play.Run("hold Mouse1", "key Mouse0", "release Mouse1", "wait 40");
        Assert.Single(Engine.Objects, o => o.name == "StackParent(Clone)" && o.transform.position == marker.position && o.transform.childCount == 6);
        Assert.Equal(State.idle, Play.Me.state);
    }

    [Fact]
    public void RightClickPreviewsTheCarriedThingAndLeftClickPlacesIt()
    {
        Play.Join();
        var box = Play.Find("Box");
        var marker = Play.Find(Play.Player + "/GroundMarker").transform;
        Play.Aim("Box");
        Play.Run("key E");
        Play.Aim(new Vector3(0, 0, -1.3f));
        Play.Run("hold Mouse1", "wait");
        // Holding Mouse1 shows a copy of the carried item under the marker, hides the real box and
        // enters putDrop; releasing the button goes back to pick.
        Assert.Equal("Box-(Clone)", marker.GetChild(0).name);
        Assert.False(box.activeSelf);
        Assert.Equal(State.putDrop, Play.Me.state);
        Play.Run("release Mouse1", "wait");
        Assert.Equal(0, marker.childCount);
        Assert.True(box.activeSelf);
        Assert.Equal(State.pick, Play.Me.state);
        // Clicking while previewing puts the box at the marker's position, with its tag restored
        // and the player idle.
        Play.Run("hold Mouse1", "key Mouse0", "release Mouse1", "wait 30");
        Assert.Equal(marker.position, box.transform.position);
        Assert.Null(box.transform.parent);
        Assert.Equal("pickuble", box.tag);
        Assert.Equal(State.idle, Play.Me.state);

        Play.Aim("Log");
        Play.Run("key E");
        Play.Aim(new Vector3(1.3f, 0, -1.3f));
        Play.Run("hold Mouse1", "wait");
        Assert.Equal("Log-(Clone)", marker.GetChild(0).name);
        Play.Run("key Mouse0", "release Mouse1", "wait 30");
        // A log placed this way keeps its own Log tag, which is the tag the cutter test aims at.
        Assert.Equal(marker.position, Play.Find("Log").transform.position);
        Assert.Equal("Log", Play.Find("Log").tag);
    }
}
