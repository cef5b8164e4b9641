// Stand-in for the Unity engine (UnityEngine.Camera): an orthographic or perspective view over the Screen size,
// looking along +z from its position (no rotation). Camera.main is the first enabled camera tagged "MainCamera".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;
        private static readonly List<Camera> enabledCameras = new List<Camera>();

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect => Screen.width / (float)Screen.height;

        public static Camera main
        {
            get
            {
                enabledCameras.RemoveAll(c => c == null);
                return enabledCameras.Find(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        private void OnEnable()
        {
            if (!enabledCameras.Contains(this)) enabledCameras.Add(this);
        }

        private void OnDisable() => enabledCameras.Remove(this);

        // half the height of the view at the given distance in front of the camera
        private float HalfHeight(float distance) =>
            orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        private Vector3 ViewPoint(float vx, float vy, float distance)
        {
            float h = HalfHeight(distance);
            return transform.position + new Vector3((vx * 2 - 1) * h * aspect, (vy * 2 - 1) * h, distance);
        }

        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 origin = ViewPoint(pos.x, pos.y, NearClipPlane);
            return new Ray(origin, orthographic ? Vector3.forward : origin - transform.position);
        }

        // pos.z is the distance in front of the camera
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewPoint(position.x / Screen.width, position.y / Screen.height, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float h = HalfHeight(d.z);
            return new Vector3((d.x / (h * aspect) + 1) / 2 * Screen.width, (d.y / h + 1) / 2 * Screen.height, d.z);
        }
    }
}
