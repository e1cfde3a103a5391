/*
 * Unity component that stores a WheelController friction preset choice on a GameObject, editable
 * in the inspector.
 */
using UnityEngine;
using NWH.WheelController3D;

public class GroundType : MonoBehaviour
{
    public WheelController.FrictionPreset.FrictionPresetEnum groundType;
}
