using UnityEngine;

/// <summary>
/// Owns Time.timeScale for the level: pause, resume and back to normal speed.
/// </summary>
public class TimeWarp : MonoBehaviour
{
    /// <summary>
    /// Stops game time; unscaled time still runs.
    /// </summary>
    public void StopTime()
    {
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Resumes game time after StopTime.
    /// </summary>
    public void StartTime()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Puts game time back to normal speed at once, whatever changed it.
    /// </summary>
    public void ResetToNormal()
    {
        Time.timeScale = 1f;
    }
}
