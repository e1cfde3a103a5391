/*
 * Holds one CarComponentsEnum value for other code to read; it has no behaviour.
 */
using UnityEngine;

public class ClickUpgrade : MonoBehaviour
{
    public CarComponentsEnum Component;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
