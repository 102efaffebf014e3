// Stand-in for the text package (TextMeshPro, namespace TMPro). Not the real package: the fields keep
// their text; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}
