/*
 * Publishes the inspector's fog settings, five face colors and a box rotation as global shader
 * properties; because of ExecuteInEditMode this happens in edit mode as well as play mode.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class TrackStyle : MonoBehaviour
{
    public Color fogColorNear = Color.white;
    public Color fogColorFar = Color.white;
    /// <summary>
    /// Sent to shaders as _FogStrength.
    /// </summary>
    public float fogStraight = 1;

    [Space(20)]
    public Color colorFront = Color.white;
    public Color colorBack = Color.white;
    public Color colorLeft = Color.white;
    public Color colorRight = Color.white;
    public Color colorTop = Color.white;
    [Range(0, 360)] public float colorBoxRotation = 90;

    private void Start()
    {
        UpdateGlobalProperties();
    }

    /// <summary>
    /// Start calls this once; later changes to the public fields reach shaders only when it is
    /// called again.
    /// </summary>
    public void UpdateGlobalProperties()
    {
        Shader.SetGlobalColor("_FogColorNear", fogColorNear);
        Shader.SetGlobalColor("_FogColorFar", fogColorFar);
        Shader.SetGlobalFloat("_FogStrength", fogStraight);

        Shader.SetGlobalColor("_ColorFront", colorFront);
        Shader.SetGlobalColor("_ColorBack", colorBack);
        Shader.SetGlobalColor("_ColorLeft", colorLeft);
        Shader.SetGlobalColor("_ColorRight", colorRight);
        Shader.SetGlobalColor("_ColorTop", colorTop);

        Shader.SetGlobalFloat("_Rotation", colorBoxRotation);
    }
}
