// Stand-in for the game engine's plain components (Animator, renderers, Material, Camera, Canvas).
// Not the real engine: each keeps what it is told; nothing is drawn or animated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void Play(string stateName) => playing = stateName;

        /// <summary>The last state passed to Play.</summary>
        public string playing { get; private set; }

        /// <summary>The names of the bools that are true, for the host's display.</summary>
        public string trueBools => string.Join(" ", bools.Where(b => b.Value).Select(b => b.Key));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);

        public Material(string name) { this.name = name; }

        internal Material(Material source) : this(source.name) { color = source.color; }

        public override string ToString() => $"{name} {color}";
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
