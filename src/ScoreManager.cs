/*
 * MonoBehaviour whose Start and Update callbacks contain no code.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}
