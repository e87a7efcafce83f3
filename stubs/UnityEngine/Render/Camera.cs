// Stand-in for Unity's UnityEngine.Camera (no Unity here): holds its settings; projects points with a plain perspective.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_all = new List<Camera>();

        [field: SerializeField] public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        /// Vertical field of view in degrees.
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;

        public Camera() { s_all.Add(this); }

        /// The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                s_all.RemoveAll(c => c == null);
                foreach (Camera c in s_all)
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        /// Pixels from the bottom-left corner; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            float f = p.z != 0f ? focal / p.z : 0f;
            return new Vector3(Screen.width * 0.5f + p.x * f, Screen.height * 0.5f + p.y * f, p.z);
        }
    }
}
