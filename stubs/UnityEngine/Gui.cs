// Stand-in for Unity's GUI, GUIStyle, GUIStyleState and Gizmos: only the members this project calls (not Unity's
// code). Nothing is drawn: GUI.Label keeps its text in Host.Labels for the host to print; Gizmos do nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
            Host.Labels.Add(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Host.Labels.Add(text);
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    [System.Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class Gizmos
    {
        public static Color color { set { } }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
