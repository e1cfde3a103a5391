/*
 * Copies the target's position plus an offset on each enabled axis, once per frame. Axes left off
 * keep this object's own coordinate. Example: with only z on, target z 40 and offset z -5, the
 * object moves to z 35 while its x and y stay the same.
 */
using UnityEngine;

public class Follower : MonoBehaviour
{

    public Transform target;
    public Vector3 offset;
    public bool x, y, z;
    // Update is called once per frame
    void Update()
    {
        var pos = transform.position;
        if (x)
        {
            pos.x = target.position.x + offset.x;
        }
        if (y)
        {
            pos.y = target.position.y + offset.y;
        }
        if (z)
        {
            pos.z = target.position.z + offset.z;
        }
        transform.position = pos;
    }
}
