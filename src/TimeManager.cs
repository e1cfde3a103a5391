using UnityEngine;

/// <summary>
/// Counts the launches of the game, kept across launches in PlayerPrefs.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager Instance { get; private set; }

    /// <summary>
    /// Launches so far, this one included.
    /// </summary>
    public int sessionsCount { get; private set; }

    private void Awake()
    {
        Instance = this;
        sessionsCount = PlayerPrefs.GetInt("sessionsCount", 0) + 1;
        PlayerPrefs.SetInt("sessionsCount", sessionsCount);
    }
}
