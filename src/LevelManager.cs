/*
 * MonoBehaviour whose Start and Update callbacks contain no code.
 */
using UnityEngine;



public class LevelManager : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}
