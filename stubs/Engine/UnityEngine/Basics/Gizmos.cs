// Stand-in for the engine's Gizmos (UnityEngine): editor-only scene drawing.
namespace UnityEngine
{
    /// <summary>
    /// Gizmos are drawn in the editor's scene view only; a player run has no such view, so the Draw
    /// calls draw nothing. The colour is kept as set.
    /// </summary>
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
