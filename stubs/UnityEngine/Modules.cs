// Stand-in for the game engine's events, UI and navigation modules (UnityEngine.Events, UnityEngine.UI,
// UnityEngine.AI), and the one extension of the visual scripting package (Unity.VisualScripting) that
// the files call. Not the real engine: the agent walks straight across the ground plane y = 0.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T>(T arg);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T>
    {
        readonly List<UnityAction<T>> calls = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) => calls.Add(call);

        public void Invoke(T arg)
        {
            foreach (var call in calls.ToArray()) call(arg);
        }
    }
}

namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class GraphicRaycaster : Behaviour { }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>The ground is the plane y = 0: every point lies above it.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return true;
        }
    }

    public class NavMeshAgent : MonoBehaviour
    {
        const float Speed = 3.5f;
        Vector3 destination;
        bool going;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            going = true;
            return true;
        }

        /// <summary>Flat distance left to the destination.</summary>
        public float remainingDistance => going ? Flat(destination - transform.position).magnitude : 0;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        void Update()
        {
            Vector3 left = Flat(destination - transform.position);
            if (!going || left.magnitude < 0.001f) return;
            float step = System.Math.Min(Speed * Time.deltaTime, left.magnitude);
            transform.position += left.normalized * step;
            transform.rotation = Quaternion.LookRotation(left, Vector3.up);
        }
    }
}

namespace Unity.VisualScripting
{
    /// <summary>Stand-in for the visual scripting package; the files use only this extension.</summary>
    public static class ObjectExtensions
    {
        public static T GetComponent<T>(this UnityEngine.Object obj) => obj switch
        {
            UnityEngine.GameObject go => go.GetComponent<T>(),
            UnityEngine.Component c => c.GetComponent<T>(),
            _ => default
        };
    }
}
