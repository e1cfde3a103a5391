/*
 * Sets the mesh renderer's shared material to the style asset's car material for the current
 * scene.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Grim;

public class MaterialSelector : SerializedMonoBehaviour
{

    private void Start()
    {
        GetComponent<MeshRenderer>().sharedMaterial = SingletonScriptableObject<Style>.Instance.carsMaterials[SceneController.Instance.CurrentScene];
    }

}
