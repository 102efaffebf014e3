/*
 * Checks the building tool end to end by driving the menu, mouse and keys through the shared Play
 * helpers and then reading the build component's fields directly. Every test starts with
 * Play.Join, so each one runs in a freshly started scene with the player already in a room.
 */
using UnityEngine;
using Xunit;

public class BuildTests
{
    /// <summary>
    /// Paths are rooted at the spawned avatar's name in Play.Player, so they depend on the avatar
    /// being the clone that Play.Player names.
    /// </summary>
    const string Marker = Play.Player + "/GroundMarker";
    static BuildMod Build => Play.Get<BuildMod>(Play.Player + "/_AllManager");

    [Fact]
    public void BuildMenuPreviewsOnTheGridTurnsPlacesSnapsAndCancels()
    {
        Play.Join();
        // Play.Menu holds Tab for 20 frames before selecting, so the radial menu is open when the
        // buttons are pressed.
        Play.Menu("MainSelector 0", "BuildSelector 2");
        var marker = Play.Find(Marker).transform;
        Assert.Equal("PillarPreview(Clone)", marker.GetChild(0).name);
        Assert.Equal(State.build, Play.Me.state);
        Assert.True(Play.Find(Play.Player + "/CamRoot/CamParent/PlayerCam/Hammer").activeSelf);
        Play.Aim(new Vector3(1.3f, 0, 1.6f));
        // The snap uses half-unit cells whose centres lie on quarter offsets: x 1.3 lies in the
        // cell from 1.0 to 1.5, centre 1.25, and z 1.6 lies in the cell from 1.5 to 2.0, centre
        // 1.75.
        Assert.Equal(new Vector3(1.25f, 0.25f, 1.75f), marker.position);
        // A negative wheel step turns the preview by plus ten degrees, which the placed pillar
        // keeps at a yaw of 10.
        Play.Run("axis \"Mouse ScrollWheel\" -1");
        Play.Run("key Mouse0", "wait");
        var pillar = Play.Find("Pillar(Clone)").transform;
        Assert.Equal(new Vector3(1.25f, 0.25f, 1.75f), pillar.position);
        Assert.Equal(10, pillar.eulerAngles.y, 2);

        Play.Menu("MainSelector 0", "BuildSelector 0");
        Play.Run("wait 2");
        // The two-frame wait lets the floor preview settle onto the placed pillar's snap point
        // instead of the ground grid.
        Assert.Equal(Play.Find("Pillar(Clone)/SnapPoint").transform.position, marker.position);
        Assert.Equal("FloorPreview(Clone)", marker.GetChild(0).name);
        Play.Run("key Escape");
        Assert.Equal(0, marker.childCount);
        Assert.Equal(State.idle, Play.Me.state);
    }

    [Fact]
    public void GridSnapsToCellCentresAndTheWheelTurnsTenDegrees()
    {
        Play.Join();
        Play.Aim(new Vector3(0, 0, 3));
        Build.HandleGroundRaycast(new RaycastHit { point = new Vector3(1.3f, 0.1f, -0.2f) });
        // The hit at y 0.1 falls in the cell from 0 to 0.5, giving 0.25, and z -0.2 falls in the
        // cell from -0.5 to 0, giving -0.25.
        Assert.Equal(new Vector3(1.25f, 0.25f, -0.25f), Build.groundHitObj.transform.position);
        Play.Run("axis \"Mouse ScrollWheel\" 1");
        Assert.Equal(350, Build.putVector.eulerAngles.y, 2);
        // The step size ignores the wheel's magnitude: from 350, the -1 step gives 0 and the -0.1
        // step gives 10.
        Play.Run("axis \"Mouse ScrollWheel\" -1", "axis \"Mouse ScrollWheel\" -0.1");
        Assert.Equal(10, Build.putVector.eulerAngles.y, 2);
    }

    [Fact]
    public void TabHoldOpensTheMenuATapPutsToolsAwayAndReleaseRestores()
    {
        Play.Join();
        Play.Menu("MainSelector 1");
        Assert.True(Play.Find(Play.Player + "/CamRoot/CamParent/PlayerCam/Axe").activeSelf);
        var main = Play.Get<Xamin.CircleSelector>("MainSelector");
        var look = Play.Get<CMF.ThirdPersonCameraController>(Play.Player + "/CamRoot/CamParent");

        // A single-frame Tab is a tap, which ends the axe state without opening the menu.
        Play.Run("key Tab");
        Assert.Equal(State.idle, Play.Me.state);
        Assert.False(Play.Find(Play.Player + "/CamRoot/CamParent/PlayerCam/Axe").activeSelf);
        Assert.False(main.IsOpen);

        Play.Menu("MainSelector 0", "BuildSelector 1");
        Assert.Equal(1, Play.Find(Marker).transform.childCount);
        // Ten frames of holding is too short to open the menu; by 15 frames it is open, so the
        // threshold lies between the two.
        Play.Run("hold Tab", "wait 10");
        Assert.False(main.IsOpen);
        Play.Run("wait 5");
        Assert.True(main.IsOpen);
        // While the menu is open, camera speed drops to 2 and the cursor is unlocked; releasing
        // Tab restores 250 and the lock.
        Assert.Equal(2, look.cameraSpeed);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(State.idle, Play.Me.state);
        Assert.Equal(0, Play.Find(Marker).transform.childCount);
        Play.Run("release Tab");
        Assert.False(main.IsOpen);
        Assert.False(Play.Get<Xamin.CircleSelector>("BuildSelector").IsOpen);
        Assert.Equal(250, look.cameraSpeed);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }
}
