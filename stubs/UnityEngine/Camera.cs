// Stand-in for UnityEngine.Camera (state holder; screen and world coordinates are the same here).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// The first enabled camera tagged "MainCamera" among the scene objects.
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 16f / 9f;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
    }
}
