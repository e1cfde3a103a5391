/*
 * Tilts the main camera by the device gyroscope, and after a game over also shifts its position.
 * CameraAdjuster's configured event records the base rotation and turns the gyro on, and
 * GameManager's game-over event records the base position. Update adds the gyro rotation rate to
 * current offsets clamped around those bases, and LateUpdate eases them back toward the bases at
 * ReturnSpeed. Position moves only while gameOver is set, which clears once the active vehicle's
 * engine runs again.
 */
using UnityEngine;

public class GyroCameraLevels : MonoBehaviour
{
    public float RotYSpeed = 2;
    public float RotXSpeed = 2;
    public float PosZSpeed = 3;
    public float PosYSpeed = 2;
    public float ReturnSpeed = .5f;
    public float RotationLimit = 2;
    public float PositionLimit = 5;

    bool gyroEnabled;
    Gyroscope gyro;
    private Vector3 baseRot;
    private Vector3 basePos;
    private Vector3 currentRotation;
    private Vector3 currentPosition;
    private CameraAdjuster adjuster;

    Camera mainCamera;

    bool gameOver = false;

    private void OnEnable()
    {
        // Without a SceneController instance nothing is subscribed, and OnDisable skips
        // unsubscribing under the same check.
        if (SceneController.Instance == null)
            return;

        adjuster = Camera.main.GetComponent<CameraAdjuster>();
        adjuster.CameraConfiguredEvent += OnCameraConfigured;
        GameManager.Instance.GameOverEvent += OnGameOver;
    }

    private void OnCameraConfigured(Camera camera)
    {
        mainCamera = camera;
        // Base rotation is taken when the camera is configured, so the clamps and the return
        // easing center on that pose.
        baseRot = mainCamera.transform.localRotation.eulerAngles;
        currentRotation = baseRot;
        gyroEnabled = EnableGyro();

    }

    private void OnGameOver(GameOverCasesEnum gameOverCase)
    {
        // Position is captured at game over, not at configuration, so position offsets center on
        // where the camera stood then.
        basePos = mainCamera.transform.localPosition;
        currentPosition = basePos;
        gameOver = true;
    }

    private void OnDisable()
    {
        if (SceneController.Instance == null)
            return;

        adjuster.CameraConfiguredEvent -= OnCameraConfigured;
        if (GameManager.Instance != null)
            GameManager.Instance.GameOverEvent -= OnGameOver;
    }

    bool EnableGyro()
    {
        if (SystemInfo.supportsGyroscope)
        {
            gyro = Input.gyro;
            gyro.enabled = true;

            return true;
        }

        return false;
    }

    private void Update()
    {
        // Until the camera is configured on a device with a gyroscope, nothing moves.
        if (!gyroEnabled)
            return;

        // A revive restarts the engine, which ends the game-over mode.
        if (gameOver && GameManager.Instance.CurrentVehicleProperties.ActiveVehicleController.engine.IsRunning)
            gameOver = false;

        if(gameOver)
            ChangePosition();

        ChangeRotation();
    }

    private void ChangePosition()
    {
        // Rate is radians per second, so e.g. a y rate of 1 at 60 fps with PosZSpeed 3 moves z by
        // 0.05 this frame, then z is held within PositionLimit of basePos.z.
        currentPosition.z += Input.gyro.rotationRateUnbiased.y * Time.deltaTime * PosZSpeed;
        currentPosition.y += -Input.gyro.rotationRateUnbiased.x * Time.deltaTime * PosYSpeed;
        currentPosition.z = Mathf.Clamp(currentPosition.z, basePos.z - PositionLimit, basePos.z + PositionLimit);
        currentPosition.y = Mathf.Clamp(currentPosition.y, basePos.y - PositionLimit, basePos.y + PositionLimit);
        mainCamera.transform.localPosition = currentPosition;
    }

    private void ChangeRotation()
    {
        currentRotation.y += -Input.gyro.rotationRateUnbiased.y * Time.deltaTime * RotYSpeed;
        currentRotation.x += -Input.gyro.rotationRateUnbiased.x * Time.deltaTime * RotXSpeed;
        // Each axis stays within RotationLimit degrees of the base, e.g. base x of 10 with limit 2
        // gives 8 to 12.
        currentRotation.y = Mathf.Clamp(currentRotation.y, baseRot.y - RotationLimit, baseRot.y + RotationLimit);
        currentRotation.x = Mathf.Clamp(currentRotation.x, baseRot.x - RotationLimit, baseRot.x + RotationLimit);
        mainCamera.transform.localRotation = Quaternion.Euler(currentRotation);
    }

    private void LateUpdate()
    {
        if (!gyroEnabled)
            return;

        // The eased values reach the transform only in the next Update; with ReturnSpeed 0.5 at 60
        // fps each frame closes about 0.8 percent of the gap.
        currentRotation = Vector3.Lerp(currentRotation, baseRot, Time.deltaTime * ReturnSpeed);

        if (gameOver)
            currentPosition = Vector3.Lerp(currentPosition, basePos, Time.deltaTime * ReturnSpeed);
    }
}
