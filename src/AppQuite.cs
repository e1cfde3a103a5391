/*
 * When Escape is pressed, fades the screen through SceneController.Fade(1f) and quits the
 * application once that fade coroutine has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppQuite : MonoBehaviour
{
    IEnumerator QuiteCoroutine()
    {
        yield return SceneController.Instance.Fade(1f);
        Application.Quit();
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(QuiteCoroutine());
        }
    }
}
