/*
 * After every scene load, copies the settings and pose of the newly loaded camera tagged
 * MainCamera onto the camera captured in Start, then switches off the loaded camera's GameObject.
 * Start subscribes to AfterSceneLoad there, so SceneController.Instance must already exist when
 * Start runs.
 */
using UnityEngine;

public class CameraAdjuster : MonoBehaviour
{
    private Camera mainCamera;
    public System.Action<Camera> CameraConfiguredEvent;
    void Start()
    {
        mainCamera = Camera.main;
        SceneController.Instance.AfterSceneLoad += OnAfterSceneLoad;
    }

    private void OnAfterSceneLoad(SceneNamesEnum obj)
    {
        Camera m = mainCamera;
        foreach (Camera cam in Camera.allCameras)
        {
            // Comparing GameObjects skips the captured camera itself; Camera.allCameras lists only
            // enabled cameras, and only the first match is used.
            if (cam.tag.Equals("MainCamera") && cam.gameObject != m.gameObject)
            {
                m.targetTexture = cam.targetTexture;
                m.allowDynamicResolution = cam.allowDynamicResolution;
                m.allowHDR = cam.allowHDR;
                m.allowMSAA = cam.allowMSAA;
                m.aspect = cam.aspect;
                m.backgroundColor = cam.backgroundColor;
                m.cameraType = cam.cameraType;
                m.cullingMask = cam.cullingMask;
                m.clearFlags = cam.clearFlags;
                m.depth = cam.depth;
                m.farClipPlane = cam.farClipPlane;
                m.nearClipPlane = cam.nearClipPlane;
                m.useOcclusionCulling = cam.useOcclusionCulling;
                m.orthographic = cam.orthographic;
                m.renderingPath = cam.renderingPath;
                m.fieldOfView = cam.fieldOfView;
                m.usePhysicalProperties = cam.usePhysicalProperties;
                m.transform.position = cam.transform.position;
                m.transform.rotation = cam.transform.rotation;
                cam.gameObject.SetActive(false);
                // Raised only when a match was found, and always with the captured camera.
                CameraConfiguredEvent?.Invoke(m);
                break;
            }
        }
    }
}
