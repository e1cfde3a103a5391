/*
 * Each physics step, if this wheel is grounded on a collider carrying a GroundType component, sets
 * the wheel's friction preset to that ground's type; otherwise the preset stays as it was.
 */
using NWH.WheelController3D;
using UnityEngine;

public class GroundTypeDetector : MonoBehaviour 
{
	WheelController wheelController;

	void Start () 
	{
		this.wheelController = this.GetComponent<WheelController>();
	}

	void FixedUpdate () 
	{
		if(wheelController != null && wheelController.isGrounded && wheelController.wheelHit != null && wheelController.wheelHit.collider != null)
		{
			GroundType wheelColliderGround = wheelController.wheelHit.collider.GetComponent<GroundType>();
			if(wheelColliderGround != null)
			{
				wheelController.SetActiveFrictionPreset(wheelColliderGround.groundType);
			}
		}
	}
}
