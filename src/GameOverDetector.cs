/*
 * Ends the game when the car has rolled over and come to rest. Start reads the current vehicle
 * from GameManager and, only if one exists, starts a loop that every ScanFrequency seconds casts a
 * short ray against ScanLayers. On a hit, with game over enabled, the engine running, the car's up
 * axis tilted beyond allowedAngle and speed at or below velosityThreshold, it reports RolledOver.
 */
using NWH.VehiclePhysics;
using System.Collections;
using UnityEngine;

public class GameOverDetector : MonoBehaviour
{
    public float DistToGround = 0.3f;
    public float ScanFrequency = 0.1f;
    public float allowedAngle = 70;
    VehicleController controller;
    float velosityThreshold = .25f;
    public LayerMask ScanLayers;
    RaycastHit tmpRaycastHit;

    Rigidbody carRigidbody;


    void Start()
    {
        if (GameManager.Instance.CurrentVehicleProperties != null)
        {
            controller = GameManager.Instance.CurrentVehicleProperties.ActiveVehicleController;
            carRigidbody = GameManager.Instance.CurrentVehicleProperties.ActiveVehicleController.vehicleRigidbody;
            StartCoroutine(RayLoop());
        }
    }

    IEnumerator RayLoop()
    {
        // One WaitForSeconds is reused, so changing ScanFrequency after Start has no effect.
        WaitForSeconds wfs = new WaitForSeconds(ScanFrequency);

        while (true)
        {
            yield return wfs;
            
            if (isGrounded())
            {
				if (GameManager.Instance.GameOverOn)
				{
                    if (controller.engine.IsRunning)
                    {
                        if (VehicleAngle() > allowedAngle)
                        {
                            if (carRigidbody.velocity.magnitude <= velosityThreshold)
                            {
                                GameManager.Instance.GameOver(GameOverCasesEnum.RolledOver);
                            }
                        }
                    }
				}
            }
            
        }

    }

    bool isGrounded()
    {
        // The ray direction swizzles forward into (x, z, -y); forward (0,0,1) casts straight up
        // and forward (0,1,0) casts along -Z.
        Vector3 direction = new Vector3(transform.forward.x, transform.forward.z, -transform.forward.y);
        return Physics.Raycast(transform.position, direction, out tmpRaycastHit, DistToGround, ScanLayers);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Vector3 direction = new Vector3(transform.forward.x, transform.forward.z, -transform.forward.y);
        Gizmos.DrawRay(transform.position, direction * (DistToGround));
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.1f);
    }


    private float VehicleAngle()
	{
        // Degrees between the car's up and the direction opposite gravity: 0 when upright, 180
        // when upside down.
        return Vector3.Angle(controller.transform.up, -Physics.gravity.normalized);
    }
}
