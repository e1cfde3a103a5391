using UnityEngine;

/// <summary>
/// A dialog whose window starts hidden and is shown or hidden by Show and Hide.
/// </summary>
public abstract class AbstractDialog : MonoBehaviour
{
    [Tooltip("The dialog's window.")]
    [SerializeField] protected GameObject panel;

    protected virtual void Start()
    {
        panel.SetActive(false);
    }

    internal abstract void Show();

    internal abstract void Hide();

    protected void ShowDialogAnimation()
    {
        panel.SetActive(true);
    }

    protected void HideDialogAnimation()
    {
        panel.SetActive(false);
    }
}
