/*
 * Lets a caller notify any of these components with the collider involved.
 */
using UnityEngine;

public interface ICollisionAction
{
    void OnCollision(Collider collider);
}
