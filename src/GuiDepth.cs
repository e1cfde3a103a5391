/*
 * Sets GUI.depth on each OnGUI pass so this object's immediate-mode GUI draws at Depth.
 */
using UnityEngine;

public class GuiDepth : MonoBehaviour
{
    public int Depth;
    void OnGUI()
    {
        GUI.depth = Depth;
    }
}
