// Stand-in for UnityEngine.Camera: no rendering. Camera.main is the first active camera tagged
// "MainCamera"; screen and world points map linearly (an orthographic view of orthographicSize
// half-height units, centred on the camera, looking along its forward axis).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        /// <summary>
        /// The mapping is always orthographic here, whereas Unity uses a perspective projection
        /// unless the camera is set to orthographic, and perspective is its default.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            float k = UnitsPerPixel;
            return transform.position
                + r * Vector3.right * ((position.x - Screen.width / 2f) * k)
                + r * Vector3.up * ((position.y - Screen.height / 2f) * k)
                + r * Vector3.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 d = position - transform.position;
            float k = UnitsPerPixel;
            return new Vector3(
                Vector3.Dot(d, r * Vector3.right) / k + Screen.width / 2f,
                Vector3.Dot(d, r * Vector3.up) / k + Screen.height / 2f,
                Vector3.Dot(d, r * Vector3.forward));
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)), transform.rotation * Vector3.forward);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; private set; }

        public Vector3 direction { get; private set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    // There is no physics: rays hit nothing.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
