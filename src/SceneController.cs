using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Controls the scene loading and fading operations.
/// </summary>
public class SceneController : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// Gets the singleton instance of the SceneController.
    /// </summary>
    public static SceneController Instance { get; private set; }

    #endregion

    #region Private Fields

    public CanvasGroup FaderCanvasGroup;

    /// <summary>
    /// The scene loaded on start when it is not the first start.
    /// </summary>
    public SceneNamesEnum RegularScene;

    /// <summary>
    /// Duration of a fade in seconds.
    /// </summary>
    public float FadeDuration = 1f;

    /// <summary>
    /// Specifies whether a fade operation is currently in progress.
    /// </summary>
    private bool isFading;

    #endregion

    /// <summary>
    /// The scene that is currently loaded.
    /// </summary>
    public SceneNamesEnum CurrentScene { get; private set; }

    public delegate IEnumerator SceneLoadingInProgress(SceneNamesEnum name);

    /// <summary>
    /// Represents the method to be called when the scene needs to wait for some task to be done, 
    /// for instance, when the scene needs to wait for bike/car to be instantiated on the scene,
    /// or for Ad to be shown, etc
    /// </summary>
    /// <param name="name">Name of the loaded scene</param>
    /// <returns></returns>
    public delegate IEnumerator SceneDelayHandler(SceneNamesEnum name);

    /// <summary>
    /// The event is invoked before the next scene is loaded, 
    /// but after the previous scene was faded (fadein animation started)
    /// </summary>
    public event Action<SceneNamesEnum> BeforeSceneFade;
    /// <summary>
    /// The event is invoked before the next scene is loaded, 
    /// but after the fadein animation is finished and the previous scene is unloaded
    /// </summary>
    public event Action<SceneNamesEnum> BeforeSceneUnload;
    /// <summary>
    /// The event is invoked after the next scene is loaded, 
    /// right before the fadeout animation on the next scene
    /// </summary>
    public event Action<SceneNamesEnum> AfterSceneLoad;
    /// <summary>
    /// The event is invoked after the next scene is loaded, but after the scene needs to wait for some task to be done, 
    /// for instance, when the scene needs to wait for bike/car to be instantiated on the scene
    /// </summary>

    public event SceneLoadingInProgress SceneLoadingEvent;
    /// <summary>
    /// The event is invoked after the next scene is loaded and the fadeout animation of
    /// the next scene is played. Needs to be used when the transition to
    /// new scene involves checking for certain conditions on the scene before finishing
    /// the transition, for instance, to make sure bike/car is instantiated, to show an ad, etc
    /// </summary>
    public event SceneDelayHandler SceneDelayEvent;

    #region Init

    private void Awake()
    {
        // The first instance wins; later copies destroy their whole GameObject, not just this
        // component.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private IEnumerator Start()
    {
        // Caps the frame rate at 60 for every scene, since it runs before any scene is loaded.
        Application.targetFrameRate = 60;
        // On a first start nothing is loaded here; other code is expected to call FirstLoad.
        if (DataController.Instance.FirstStart == 0)
        {
            yield break;
        }
        yield return StartCoroutine(LoadFirstScene(RegularScene));
    }
    #endregion

    #region Load Scene
    public void FirstLoad(SceneNamesEnum sceneEnum) => StartCoroutine(LoadFirstScene(sceneEnum));

    private IEnumerator LoadFirstScene(SceneNamesEnum sceneEnum)
    {
        // The fader starts fully opaque so the scene appears from black instead of popping in.
        FaderCanvasGroup.alpha = 1;
        yield return StartCoroutine(LoadSceneAndSetActive(sceneEnum));

        // CurrentScene is still the old value while AfterSceneLoad listeners run on the first
        // load; FadeAndSwitchScenes sets it before invoking.
        AfterSceneLoad?.Invoke(sceneEnum);

        CurrentScene = sceneEnum;

        // Not awaited, so LoadFirstScene finishes while the fade-out is still running.
        StartCoroutine(Fade(0));
    }
    #endregion
    #region Fade And Reload Scene
    public void FadeAndLoadScene(SceneNamesEnum sceneEnum)
    {
        // Requests made during a switch, its fades and the loading between them, are ignored
        // rather than queued.
        if (!isFading)
            StartCoroutine(FadeAndSwitchScenes(sceneEnum));
    }
    private IEnumerator FadeAndSwitchScenes(SceneNamesEnum sceneEnum)
    {
        var activeScene = SceneManager.GetActiveScene();
        // Throws if the active scene's name is not an enum member; the name passed to the two
        // events is the scene being left.
        var previousScene = (SceneNamesEnum)Enum.Parse(typeof(SceneNamesEnum), activeScene.name);
        
        BeforeSceneFade?.Invoke(previousScene);

        // Fade in to opaque first so the unload and load happen behind the cover.
        yield return StartCoroutine(Fade(1f));
        // Fade clears the flag at its end; the switch goes on until the fade-out.
        isFading = true;

        BeforeSceneUnload?.Invoke(previousScene);

        // The unload is not awaited, so the old scene may still be unloading while the new one
        // loads.
        SceneManager.UnloadSceneAsync(activeScene.buildIndex);
        yield return StartCoroutine(LoadSceneAndSetActive(sceneEnum));
        CurrentScene = sceneEnum;
        if (SceneLoadingEvent != null)
        {
            // Waits for every loading task before AfterSceneLoad, each subscriber's coroutine in
            // turn.
            foreach (SceneLoadingInProgress loading in SceneLoadingEvent.GetInvocationList())
                yield return StartCoroutine(loading(sceneEnum));
        }

        AfterSceneLoad?.Invoke(sceneEnum);
        if (SceneDelayEvent != null)
        {
            // Delay tasks such as ads run after AfterSceneLoad but before the screen is revealed.
            foreach (SceneDelayHandler delay in SceneDelayEvent.GetInvocationList())
                yield return StartCoroutine(delay(sceneEnum));
        }

        yield return StartCoroutine(Fade(0));
    }

    private IEnumerator LoadSceneAndSetActive(SceneNamesEnum sceneEnum)
    {
        // Loaded additively so this controller's own scene persists; the scene is found by the
        // enum member's name.
        yield return SceneManager.LoadSceneAsync(Enum.GetName(typeof(SceneNamesEnum), sceneEnum), LoadSceneMode.Additive);
        // Assumes the newly loaded scene is the last one in the scene list.
        var newScene = SceneManager.GetSceneAt(SceneManager.sceneCount - 1);
        // Setting it active makes it the target for new objects and for lighting settings.
        SceneManager.SetActiveScene(newScene);
    }

    public IEnumerator Fade(float finalAlpha)
    {        
        isFading = true;
        // Blocks UI input under the fader for the whole fade.
        FaderCanvasGroup.blocksRaycasts = true;
        // Speed is chosen so any fade, full or partial, takes FadeDuration seconds; from alpha 1
        // to 0 with a duration of 1 it moves 1 per second.
        float fadeSpeed = Mathf.Abs(FaderCanvasGroup.alpha - finalAlpha) / FadeDuration;

        // A FadeDuration of 0 makes the speed infinite or NaN.
        while (!Mathf.Approximately(FaderCanvasGroup.alpha, finalAlpha))
        {
            FaderCanvasGroup.alpha = Mathf.MoveTowards(FaderCanvasGroup.alpha, finalAlpha,
                fadeSpeed * Time.unscaledDeltaTime);
            yield return null;
        }
        isFading = false;
        FaderCanvasGroup.blocksRaycasts = false;
    }
    public void RestartScene() => FadeAndLoadScene(CurrentScene);

    #endregion
}
