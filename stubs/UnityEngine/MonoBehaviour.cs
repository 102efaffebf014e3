// Stand-in for the game engine's scripting base (UnityEngine.MonoBehaviour, yield instructions, inspector attributes).
// Not the real engine: written for this project's scripts, with only the members they call.
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and the trigger
    /// messages are called by name, public or private, by the frame loop (Engine).</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enabledSent, started;

        /// <summary>Runs to the first yield at once; stops when the object is deactivated or destroyed.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class Header : Attribute
    {
        public Header(string header) { }
    }
}
