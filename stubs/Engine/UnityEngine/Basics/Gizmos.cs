// Stand-in for the engine's Gizmos (UnityEngine): editor-only scene drawing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
            // Editor-only drawing: nothing to draw outside the editor.
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            // Editor-only drawing: nothing to draw outside the editor.
        }
    }
}
