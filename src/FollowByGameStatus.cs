/*
 * Every frame while the status equals followStatus, moves this object to the plane's z and keeps
 * its own x and y.
 */
using UnityEngine;

namespace Weltavex
{
    public  class FollowByGameStatus:MonoBehaviour
    {

        public GameManager.GameStatusEnum followStatus;
	    void Update()
	    {
	        if (GameManager.CurrStatus == followStatus)
	        {
	            transform.position = new Vector3(transform.position.x, transform.position.y, PlaneController.Instance.transform.position.z);
	        }
	    }
    }
    
   

}
