// Stand-in for Unity's UnityEngine.Canvas and CanvasRenderer: they hold state only, nothing is drawn (engine not available here).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasRenderer : Component { }
}
