/*
 * Asks for feedback once the player has had at least two sessions, until they accept. A
 * PlayerPrefs flag records that acceptance across sessions.
 */
using TMPro;
using UnityEngine;

public class FeedbackDialog : AbstractDialog {

    [SerializeField]
    GarageUI garageUI;

    public bool feedbackClicked
    {
        // Stored as an int because PlayerPrefs has no bool type, and it reads as false until it is
        // first set.
        get { return PlayerPrefs.GetInt("feedbackClicked", 0) != 0; }
        set { PlayerPrefs.SetInt("feedbackClicked", value ? 1 : 0); }
    }

    void Start() {
        base.Start();
        // The dialog is posted only at Start, so a session count reached later in the same scene
        // does not show it.
        if (TimeManager.Instance.sessionsCount >= 2 && !feedbackClicked) {
            garageUI.PostDialog(this);
        }
    }

    public void OnClickOk() {
        // The flag is saved before the store page opens, so the dialog stays suppressed in later
        // sessions.
        feedbackClicked = true;
        garageUI.CloseActiveDialog();
        Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");

    }

    internal override void Show() {
        ShowDialogAnimation();
    }

    internal override void Hide() {
        HideDialogAnimation();
    }
}
