// Stand-in for UI Extensions' UILineRenderer: it only keeps the points of the lines it would draw, two per line.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : Behaviour
    {
        public Vector2[] Points = new Vector2[0];
    }
}
