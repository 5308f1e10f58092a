// Stand-in for Unity's UnityEngine.UI mesh effects (BaseMeshEffect, Shadow, Outline): they hold state only (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect { }

    public class Outline : Shadow { }
}
