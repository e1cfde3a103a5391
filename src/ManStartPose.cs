/*
 * Rewinds the Animation and samples it so the object shows the pose at time zero.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ManStartPose : MonoBehaviour
{
    [Button]
    void Start()
    {
        Animation ani = GetComponent<Animation>();
        ani.Rewind();
        ani.Sample();
    }
}
