// Stand-in for the game engine's services (Debug, Application, PlayerPrefs, JsonUtility, Resources,
// SceneManager). Not the real engine: files go under Application.dataPath, prefabs and scenes are
// registered by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        static string path = Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>The game's data folder, made on demand; the host may point it elsewhere.</summary>
        public static string dataPath
        {
            get
            {
                Directory.CreateDirectory(path);
                return path;
            }
            set => path = value;
        }
    }

    /// <summary>Integer preferences kept in a file under dataPath, so they outlive a restart.</summary>
    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.dataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Read() => System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            System.IO.File.WriteAllLines(File, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>JSON of an object's public fields.</summary>
    public static class JsonUtility
    {
        static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions { IncludeFields = true, WriteIndented = pretty };

        public static string ToJson(object obj, bool prettyPrint) => JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options(false));
    }

    /// <summary>Prefabs by name; a registered prefab is not in the scene.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Host: takes a built hierarchy out of the scene and keeps it as a prefab.</summary>
        public static void Register(GameObject prefab)
        {
            foreach (var t in Engine.Subtree(prefab.transform))
            {
                t.gameObject.asset = true;
                Engine.objects.Remove(t.gameObject);
            }
            prefabs[prefab.name] = prefab;
        }

        public static Object Load(string path) => prefabs.TryGetValue(path, out var p) ? p : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Host: the code that builds the scene of that index.</summary>
        public static void Register(int sceneBuildIndex, Action build) => Engine.scenes[sceneBuildIndex] = build;

        /// <summary>At the end of the frame the scene is cleared and built again.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
