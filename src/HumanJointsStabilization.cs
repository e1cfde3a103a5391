/*
 * At start, turns on projection for every CharacterJoint on this object and its children.
 */
using UnityEngine;


public class HumanJointsStabilization : MonoBehaviour
{
    void Start()
    {
        CharacterJoint[] joints = GetComponentsInChildren<CharacterJoint>();
        foreach (var j in joints)
        {
            j.enableProjection = true;
        }
    }
}
