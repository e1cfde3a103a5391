/*
 * Adds gyroscope-driven sway to the camera that CameraAdjuster reports once it is configured.
 * OnEnable subscribes to the adjuster's event. The handler records the camera's local position and
 * rotation as the base pose and turns on the gyro if the device has one. Each Update integrates
 * the gyro rotation rate into a position and rotation, clamps them to limits around the base pose
 * and writes them to the camera. LateUpdate then eases both back toward the base pose, so the
 * camera settles when the device is held still.
 */
using UnityEngine;
public class GyroCameraGarage : MonoBehaviour
{
    private bool gyroEnabled;
    private Gyroscope gyro;

    public float RotYSpeed = 2;
    public float RotXSpeed = 2;

    public float PosZSpeed = 3;
    public float PosYSpeed = 2;
    public float ReturnSpeed = 0.5f;
    public float RotationLimit = 2;
    public float PositionLimit = 5;

    private Vector3 baseRot;
    private Vector3 basePos;

    private Vector3 currentRotation;
    private Vector3 currentPosition;

    private CameraAdjuster adjuster;
    private Camera mainCamera;
	
    private void OnEnable()
    {
        adjuster = Camera.main.GetComponent<CameraAdjuster>();
		// With no CameraAdjuster on the main camera nothing subscribes, so gyroEnabled stays false
		// and both update methods do nothing.
		if(adjuster == null) return;
		adjuster.CameraConfiguredEvent += OnCameraConfigured;
    }
	
	private void OnCameraConfigured(Camera camera)
	{
		mainCamera = camera;
		baseRot = mainCamera.transform.localRotation.eulerAngles;
        basePos = mainCamera.transform.localPosition;
		
		currentPosition = basePos;
		currentRotation = baseRot;
		
		// gyroEnabled is set only here, so no sway happens before the camera is configured, while
		// mainCamera is still unset.
		gyroEnabled = EnableGyro();
	}

    private void OnDisable()
    {
        if (adjuster)
		{
			adjuster.CameraConfiguredEvent -= OnCameraConfigured;
		}
    }

    public bool EnableGyro()
    {
        if(SystemInfo.supportsGyroscope)
        {
            gyro = Input.gyro;
            gyro.enabled = true;
            return true;
        }

        return false;
    }

    public void DisableGyro()
    {
        gyro.enabled = false;
    }



    private void Update()
    {
        if(!gyroEnabled) return;
		
        ChagePosition();
        ChangeRotation();
    }
	
	/// <summary>
	/// Replaces the pose that the clamps and easing are measured from, and snaps the tracked values
	/// to it. The camera transform itself moves on the next Update.
	/// </summary>
	public void UpdateBaseValues(Vector3 newBaseRot, Vector3 newBasePos)
	{
		basePos = newBasePos;
		baseRot = newBaseRot;
		
		currentPosition = basePos;
		currentRotation = baseRot;
	}

    private void ChagePosition()
    {
        // Rotation rate about y moves the camera along z, and rotation about x moves it along y.
        // For example, 1 rad/s for 0.1 s with PosZSpeed 3 adds 0.3.
        currentPosition.z += ((Input.gyro.rotationRateUnbiased.y * Time.deltaTime) * PosZSpeed);
        currentPosition.y += ((-Input.gyro.rotationRateUnbiased.x * Time.deltaTime) * PosYSpeed);
		
		currentPosition.z = Mathf.Clamp(currentPosition.z, basePos.z - PositionLimit, basePos.z + PositionLimit);
        currentPosition.y = Mathf.Clamp(currentPosition.y, basePos.y - PositionLimit, basePos.y + PositionLimit);
		
		mainCamera.transform.localPosition = currentPosition;
    }

    private void ChangeRotation()
    {
        currentRotation.y += ((-Input.gyro.rotationRateUnbiased.y * Time.deltaTime) * RotYSpeed);
        currentRotation.x += ((-Input.gyro.rotationRateUnbiased.x * Time.deltaTime) * RotXSpeed);


        // Clamping works on Euler degrees: with base y 30 and limit 2, y stays within 28 to 32.
        currentRotation.y = Mathf.Clamp(currentRotation.y, baseRot.y - RotationLimit, baseRot.y + RotationLimit);
        currentRotation.x = Mathf.Clamp(currentRotation.x, baseRot.x - RotationLimit, baseRot.x + RotationLimit);

        mainCamera.transform.localRotation = Quaternion.Euler(currentRotation);
    }

    private void LateUpdate()
    {
        if (!gyroEnabled) return;
        
        // Runs after Update, so the pull back shows in the next frame's write. With ReturnSpeed
        // 0.5 at 60 fps, each frame closes about 0.8% of the gap.
        currentRotation = Vector3.Lerp(currentRotation, baseRot, Time.deltaTime * ReturnSpeed);
        currentPosition = Vector3.Lerp(currentPosition, basePos, Time.deltaTime * ReturnSpeed);
    }
}
