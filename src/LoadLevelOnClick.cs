/*
 * Public click handlers that pass a scene to SceneController.FadeAndLoadScene, either one the
 * caller chooses or a fixed Garage or LevelScene.
 */
using UnityEngine;


public class LoadLevelOnClick : MonoBehaviour
{
    public void LoadScene(SceneNamesEnum sceneNamesEnum)
    {
        SceneController.Instance.FadeAndLoadScene(sceneNamesEnum);
    }
    public void LoadGarage()
    {
        SceneController.Instance.FadeAndLoadScene(SceneNamesEnum.Garage);
    }
    
    public void LoadLevelScene()
    {
        SceneController.Instance.FadeAndLoadScene(SceneNamesEnum.LevelScene);
    }

}
