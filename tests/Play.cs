using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scene as a player would: commands, mouse, keys and frames.</summary>
static class Play
{
    public const string Player = "WomenCapsule(Clone)";

    public static string NewData() => Directory.CreateTempSubdirectory("game-test").FullName;

    /// <summary>Starts the program with its own data folder (a new one unless given).</summary>
    public static void Start(string data = null) => Scene.Start(data ?? NewData());

    /// <summary>Starts and joins a room with the lobby's defaults.</summary>
    public static void Join(string data = null)
    {
        Start(data);
        Run("click NetworkManager EnterRoomForButton");
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command);
    }

    public static GameObject Find(string path) => Program.Find(path);
    public static T Get<T>(string path) => Find(path).GetComponent<T>();
    public static int Count(string name) => Engine.Objects.Count(o => o.name == name);
    public static Character Me => Get<Character>(Player + "/_AllManager");
    public static Transform Cam => Find(Player + "/CamRoot/CamParent/PlayerCam").transform;
    public static Transform Body => Find(Player).transform;

    /// <summary>Moves the mouse until the view points at the target.</summary>
    public static void Aim(Vector3 target)
    {
        for (int i = 0; i < 4; i++)
        {
            Vector3 d = target - Cam.position, e = Cam.eulerAngles;
            float yaw = MathF.Atan2(d.x, d.z) * 180 / MathF.PI - e.y;
            float pitch = -MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * 180 / MathF.PI - (e.x > 180 ? e.x - 360 : e.x);
            Input.SetAxis("Mouse X", ((yaw % 360 + 540) % 360 - 180) / 5);
            Input.SetAxis("Mouse Y", -pitch / 5);
            Engine.Step();
        }
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
    }

    public static void Aim(string path) => Aim(Find(path).transform.position);

    /// <summary>Turns to the target and walks (W) until about `stop` away from it.</summary>
    public static void WalkTo(Vector3 target, float stop)
    {
        Aim(new Vector3(target.x, Cam.position.y, target.z));
        var d = target - Body.position;
        int frames = (int)((MathF.Sqrt(d.x * d.x + d.z * d.z) - stop) / 0.06f);
        if (frames > 0) Run($"key W {frames}");
    }

    /// <summary>Opens the main radial menu with a held Tab and presses its button.</summary>
    public static void Menu(params string[] selections)
    {
        Run("hold Tab", "wait 20");
        foreach (var s in selections) Run("select " + s);
        Run("release Tab");
    }
}
