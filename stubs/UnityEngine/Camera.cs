// Stand-in for Unity's Camera and Canvas (UnityEngine): an orthographic camera (the whole screen, looking
// along its transform's forward) with the point conversions; a Canvas that only holds its worldCamera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the view height in world units.
        public float orthographicSize = 5f;

        // The first active and enabled camera tagged "MainCamera", else null.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        // Viewport: (0,0) bottom left, (1,1) top right; z is the distance along the camera's forward.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        // Screen: pixels, (0,0) bottom left.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
