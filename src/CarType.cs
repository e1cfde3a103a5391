/*
 * Unity component that stores one CarsEnum value on its GameObject, editable in the Inspector.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class CarType : MonoBehaviour {
    public CarsEnum type;
}
