/*
 * An empty pause handler, so pausing or resuming the app does nothing here.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {
    void OnApplicationPause(bool value) {
    }
}
