/*
 * Spins this object by speed degrees per second. It spins either always, or only in frames where
 * the tracked transform moved along x by more than the threshold since the previous frame.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public Vector3 speed;
    public float treshhold;
    public bool AlwaysRotate;

    private Transform tr;
    private Vector3 lastPos;


    private void Awake()
    {
        // GetComponentInParent checks this object first, so tr is this object's own transform.
        tr = GetComponentInParent<Transform>();
    }

    void Start()
    {
        lastPos = tr.position;
    }

    private void LateUpdate()
    {        
        if(AlwaysRotate)
        {
            transform.Rotate(Time.deltaTime * speed);
        } 
        else if(posHasChanged())
        {
            transform.Rotate(Time.deltaTime * speed);
        }

        // Updated every frame, so the threshold limits per-frame movement rather than total
        // distance.
        lastPos = tr.position;
    }

    private bool posHasChanged()
    {
        if(Mathf.Abs((tr.position - lastPos).x) > treshhold)
        {
            return true;
        }

        return false;
    }
}
