// Stand-in for TextMesh Pro's TextMeshProUGUI (TMPro): a UI label holding its text.
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// UI text; nothing is drawn, the text is kept to be read back.
    /// </summary>
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}
