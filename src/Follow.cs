/*
 * Every frame, puts this object on the Z axis at the plane's depth.
 */
using UnityEngine;

namespace Weltavex
{
    public class Follow:MonoBehaviour
    {
        void Update()
	    {
	        transform.position = new Vector3(0, 0, PlaneController.Instance.transform.position.z);
	    }
    }
    
   

}
