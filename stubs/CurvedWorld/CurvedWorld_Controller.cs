// Stand-in for the curved-world shader package's controller (no shaders here): remembers the bend it is given.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        private static CurvedWorld_Controller _instance;

        // The scene's controller; one is made on a new object if the scene has none.
        public static CurvedWorld_Controller get
        {
            get
            {
                if (_instance == null) _instance = new GameObject("CurvedWorld_Controller").AddComponent<CurvedWorld_Controller>();
                return _instance;
            }
        }

        public Vector2 Bend { get; private set; }

        private void Awake()
        {
            _instance = this;
        }

        public void SetBend(Vector2 bend)
        {
            Bend = bend;
        }
    }
}
