// Stand-in for Unity's UnityEngine.Camera (engine not available here): a plain perspective camera from its transform.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Only a perspective projection from fieldOfView, rect and targetTexture exists here;
        /// Unity's orthographic mode and projection matrices have no counterpart.
        /// </summary>
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                return EngineLoop.s_Components.OfType<Camera>().FirstOrDefault(c => !c.m_Destroyed && c.m_Enabled && c.gameObject.CompareTag("MainCamera") && c.gameObject.activeInHierarchy);
            }
        }

        Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }
        float aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }
        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>
        /// Does nothing here; Unity's Camera.Render renders the view once into the camera's target.
        /// </summary>
        public void Render() { }

        Vector3 CameraDir(Vector3 screen)
        {
            Rect r = pixelRect;
            float nx = (screen.x - r.x) / r.width * 2f - 1f, ny = (screen.y - r.y) / r.height * 2f - 1f;
            return new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = t.rotation * CameraDir(position);
            return new Ray(t.position + d * 0.3f, d); // from the near clip plane
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            return t.position + t.rotation * (CameraDir(position) * position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Rect r = pixelRect;
            float z = Mathf.Abs(local.z) < 1E-6f ? 1E-6f : local.z;
            float nx = local.x / (z * TanHalf * aspect), ny = local.y / (z * TanHalf);
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
        }
    }
}
