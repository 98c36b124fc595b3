// Stand-in for Unity's Camera: an orthographic camera mapping screen pixels to world units (no rendering).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;   // half the view height in world units
        public int pixelWidth = 720;
        public int pixelHeight = 1280;

        /// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.objects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * pixelWidth / pixelHeight;
            return new Vector3(p.x + (screen.x / pixelWidth * 2f - 1f) * halfW, p.y + (screen.y / pixelHeight * 2f - 1f) * halfH, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * pixelWidth / pixelHeight;
            return new Vector3(((world.x - p.x) / halfW + 1f) * 0.5f * pixelWidth, ((world.y - p.y) / halfH + 1f) * 0.5f * pixelHeight, world.z - p.z);
        }
    }
}
