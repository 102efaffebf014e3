// Stand-in for the asset store's radial menu (namespace Xamin: CircleSelector, Button). Not the real
// asset: the menu remembers whether it is open, and the host raises a button's action when it selects it.
using UnityEngine;
using UnityEngine.Events;

namespace Xamin
{
    public class CircleSelector : MonoBehaviour
    {
        public GameObject[] Buttons;
        public bool IsOpen { get; private set; }

        public void Open() => IsOpen = true;
        public void Close() => IsOpen = false;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent action = new UnityEvent();
    }
}
