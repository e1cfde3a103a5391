/*
 * Drives the in-game HUD and the pause and game-over dialogs for a run. Start subscribes to the
 * game-over event, sets the starting panel state, records the coin count and shows the best
 * endless distance. Button handlers reset or stop the time-warp component and call into
 * GameManager or SceneController. Panels are swapped by changing each one's CanvasGroup.
 */
using TMPro;
using UnityEngine;


public class UIManager : MonoBehaviour
{
    public GameManager GManager;

    /// <summary>
    /// InGame, GameOverDialog and PauseDialog each need a CanvasGroup, because every show and hide
    /// helper fetches one from them.
    /// </summary>
    public RectTransform InGame;
    
    public RectTransform GameOverDialog;
    
    public RectTransform PauseDialog;

    public Distance distanceMeter;

    public TextMeshProUGUI bestDistance;

    /// <summary>
    /// Coins held when the scene started; passed to the game-over dialog together with the
    /// game-over case.
    /// </summary>
    public int startCoinsCount;

    private Animator animator;
    // Use this for initialization
    void Start()
    {
        GManager.GameOverEvent += OnGameOver;
        animator = GetComponent<Animator>();
        
        ShowInGameUI();
        HideGameOverDialog();
        HidePauseDialog();
        if (EconomicsManager.Instance != null)
        {
            startCoinsCount = EconomicsManager.Instance.CoinsCount;
        }

        int meters = 0;

        if (DataController.Instance != null)
        {
            // Best endless distance in whole metres; zero or less hides the label.
            meters = DataController.Instance.GetTrackSave((int)TrackTypeEnum.Endless).maxDistance;
        }

        if (meters > 0)
        {
            bestDistance.text = meters.ToString();
        }
        else
        {
            bestDistance.gameObject.SetActive(false);
        }
    }

    private void OnGameOver(GameOverCasesEnum gameOverCase)
    {
        // Distance data is saved first, then the panels swap, the dialog is filled and finally the
        // animation trigger fires.
        GameManager.Instance.UpdateDistanceData();
        HideInGameUI();
        ShowGameOverDialog();
        GameOverDialog.GetComponent<GameOverDialog>().UpdateGameOver(gameOverCase, startCoinsCount);
        // Clearing the opposite trigger first stops a pending hide_game_over from firing after
        // show; revive does the same in reverse.
        animator.ResetTrigger("hide_game_over");
        animator.SetTrigger("show_game_over");
    }

    private void OnDisable()
    {

    }

    public void OnClickRestartBtn()
    {
        // Time-warp coroutines are stopped before ResetToNormal, so none of them keeps running
        // after the reset.
        GameManager.Instance.timewarp.StopAllCoroutines();
        GameManager.Instance.timewarp.ResetToNormal();
        GManager.Restart();
        ShowInGameUI();
        HideGameOverDialog();
        HidePauseDialog();
    }

    public void HidePauseDialog()
    {
        // Panels are hidden through the CanvasGroup only: the GameObject stays active but becomes
        // transparent and not interactable.
        PauseDialog.GetComponent<CanvasGroup>().alpha = 0;
        PauseDialog.GetComponent<CanvasGroup>().interactable = false;
    }
    
    public void ShowPauseDialog()
    {
        PauseDialog.GetComponent<CanvasGroup>().alpha = 1;
        PauseDialog.GetComponent<CanvasGroup>().interactable = true;
    }

    public void HideGameOverDialog()
    {
        GameOverDialog.GetComponent<CanvasGroup>().alpha = 0;
        GameOverDialog.GetComponent<CanvasGroup>().interactable = false;
    }
    public void ShowGameOverDialog()
    {
        GameOverDialog.GetComponent<CanvasGroup>().alpha = 1;
        GameOverDialog.GetComponent<CanvasGroup>().interactable = true;
    }

    public void HideInGameUI()
    {
        InGame.GetComponent<CanvasGroup>().alpha = 0;
        InGame.GetComponent<CanvasGroup>().interactable = false;
    }
    public void ShowInGameUI()
    {
        InGame.GetComponent<CanvasGroup>().alpha = 1;
        InGame.GetComponent<CanvasGroup>().interactable = true;
    }

    public void OnClickReviveBtn()
    {
        GameManager.Instance.timewarp.StopAllCoroutines();
        GameManager.Instance.timewarp.ResetToNormal();
        animator.ResetTrigger("show_game_over");
        animator.SetTrigger("hide_game_over");
        GameManager.Instance.ReviveCar();
        ShowInGameUI();
        HideGameOverDialog();
        HidePauseDialog();
    }

    public void OnClickToGarage()
    {
        GameManager.Instance.timewarp.StopAllCoroutines();
        GameManager.Instance.timewarp.ResetToNormal();
        SceneController.Instance.FadeAndLoadScene(SceneNamesEnum.Garage);
    }

    public void OnClickPauseContinue()
    {
        // Unlike restart and revive, continuing calls StartTime instead of ResetToNormal.
        GameManager.Instance.timewarp.StopAllCoroutines();
        ShowInGameUI();
        HidePauseDialog();
        GameManager.Instance.timewarp.StartTime();
    }

    public void OnClickPause()
    {
        GameManager.Instance.OnPauseClick();
        HideInGameUI();
        ShowPauseDialog();
        // StopTime runs after the panel swap, and continuing undoes it with StartTime.
        GameManager.Instance.timewarp.StopTime();
    }
}
