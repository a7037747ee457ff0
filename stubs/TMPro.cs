// Stands in for TextMesh Pro (namespace TMPro): only the members that src/ calls. A plain
// stand-in that lets the scripts run, not a rebuild of Unity's text renderer.
namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, TopGeoAligned }

    public class TMP_TextInfo
    {
        public int lineCount;
    }

    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public float fontSize = 36;
        public TextAlignmentOptions alignment;

        // The number of lines of the text, 0 when it is empty.
        public TMP_TextInfo textInfo => new TMP_TextInfo { lineCount = string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length };
    }
}
