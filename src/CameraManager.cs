using System.Collections;
using UnityEngine;

/// <summary>
/// Manages the camera movement, zoom, and transition in the game.
/// </summary>
public class CameraManager : MonoBehaviour
{
    #region Variables

    // Properties for camera movement and zoom
    public float SmoothZSpeed = 5f;
    public float SmoothYSpeed = 3f;
    public float MaxZoom = 36f;
    public float ZoomSpeed = 0.025f;
    public float ZoomReturnSpeed = 0.25f;
    public float TargetSpeedToActivateZoom = 5f;

    // Target transform to follow with the camera
    private Transform target;

    // Current state of the camera
    public CameraStateEnum CameraState;

    // Camera movement and zoom variables
    private Vector3 offset;
    private float MinZoom;
    private float prevTargetSpeed;
    private float timer;

    // Reference to the input manager
    private InputManager input;

    private IEnumerator cameraTranslator;
    [SerializeField] private float garageToStreetAnimationDuration = 1f;
    [SerializeField] private AnimationCurve garageToStreetAnimation;
    private GyroCameraGarage gyroCamera;
    #endregion
    #region Public methods

    /// <summary>
    ///     Checks if an object is visible from the camera.
    /// </summary>
    /// <param name="objPos">World position of the object to check visibility.</param>
    /// <returns>True if the object is visible from the camera, false otherwise.</returns>
    public bool IsVisibleFromCamera(Vector3 objPos)
    {
        // Viewport coordinates run 0..1 on screen, so the 0.1 margin also counts objects slightly
        // off the edges as visible; z below zero means the point is behind the camera.
        var viewPos = Camera.main.WorldToViewportPoint(objPos);
        // The z test allows a small negative depth, so points just behind the camera plane still
        // pass.
        return viewPos.z >= -0.1f && viewPos.x >= -0.1f && viewPos.x <= 1.1f && viewPos.y >= -0.1f && viewPos.y <= 1.1f;
    }

    /// <summary>
    ///     Gets the current scene from the SceneController instance.
    /// </summary>
    /// <returns>Current scene name from the SceneController.</returns>
    private SceneNamesEnum? GetCurrentScene()
    {
        SceneNamesEnum? currentScene = null;
        if (SceneController.Instance != null)
        {
            currentScene = SceneController.Instance.CurrentScene;
        } //get current scene with sceneController
        else
        {
            // Fallback when no SceneController exists: match the active scene's name against the
            // enum names, ignoring case.
            var activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            foreach (SceneNamesEnum scene in System.Enum.GetValues(typeof(SceneNamesEnum)))
            {
                // No break, so if two enum names differ only by case the last match wins; no match
                // leaves the result null.
                if (activeScene.ToLower() == scene.ToString().ToLower())
                    currentScene = scene;
            }
        } //or with sceneManager

        return currentScene;
    }
    #endregion

    #region Camera Transition
    /// <summary>
    ///     Initiates a transition from the current camera position to the specified camera position and orientation.
    /// </summary>
    /// <param name="newCamera">The target camera to transition to.</param>
    public void TranslateToCamera(Camera newCamera)
    {
        // Looked up on each transition so a garage camera created after this component still
        // receives base values.
        gyroCamera = FindObjectOfType<GyroCameraGarage>();
        // Only one transition runs at a time; a new request stops the old one and starts from
        // wherever the camera currently is.
        if (cameraTranslator != null)
        {
            StopCoroutine(cameraTranslator);
        }

        cameraTranslator = TranslateToCameraCoroutine(newCamera);
        StartCoroutine(cameraTranslator);

    }
    private IEnumerator TranslateToCameraCoroutine(Camera newCamera)
    {
        var startPos = transform.position;
        var startRot = transform.rotation;
        var startFieldOfView = Camera.main.fieldOfView;
        var progress = 0f;
        // Progress is in seconds and divided by the duration, so a duration of 1 with 0.5 s
        // elapsed samples the curve at 0.5.
        while (progress / garageToStreetAnimationDuration < 1f)
        {
            // If the target camera is destroyed mid-transition, the camera stays at its partial
            // position.
            if (newCamera == null)
            {
                StopCoroutine(cameraTranslator);
                yield break;
            }
            progress += Time.deltaTime;
            // The curve maps normalized time to blend weight; values outside 0..1 overshoot or
            // undershoot the target.
            var t = garageToStreetAnimation.Evaluate(progress / garageToStreetAnimationDuration);
            transform.position = Vector3.Lerp(startPos, newCamera.transform.position, t);
            // Rotations are blended as quaternions, so a blend from 350 to 10 degrees turns the
            // short way round through 0.
            transform.rotation = Quaternion.Slerp(startRot, newCamera.transform.rotation, t);
            Camera.main.fieldOfView = Mathf.Lerp(startFieldOfView, newCamera.fieldOfView, t);
            if(gyroCamera != null)
            {
                // Keeps the garage camera's base pose in step every frame so its own motion is
                // applied around the moving camera.
                gyroCamera.UpdateBaseValues(transform.eulerAngles, transform.position);
            }
            yield return null;
        }
        // Snaps to the exact target, since the last frame's progress can overshoot or the curve
        // can end short of 1.
        transform.position = newCamera.transform.position;
        transform.eulerAngles = newCamera.transform.eulerAngles;
        Camera.main.fieldOfView = newCamera.fieldOfView;
        if (gyroCamera != null)
        {
            gyroCamera.UpdateBaseValues(transform.eulerAngles, transform.position);
        }
        yield return null;
    }
    #endregion
}
