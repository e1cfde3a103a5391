/*
 * Hides this object at startup when the current car's level is below the required level, or when a
 * random roll falls under chanceToBeHidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomObject : MonoBehaviour
{
    [SerializeField] [Range(0, 1)] private float chanceToBeHidden = 0.5f;
    [SerializeField] [Range(0, 20)] private int VehicleLevelToVisible;

    void Start()
    {
        if (DataController.Instance != null)
        {
            HideObj();
            return;
        }

        // When no DataController exists yet, the decision is postponed by 0.1 s of scaled time.
        StartCoroutine(HideDelay(0.1f));
    }

    private IEnumerator HideDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        HideObj();
    }

    private void HideObj()
    {
        // With a chance of 0.5, a roll of 0.3 hides the object. A chance of 0 never hides it.
        int random = Random.Range(0f, 1f) < chanceToBeHidden ? 1 : 0;

        if (GameManager.Instance.CurrentVehicleProperties.Upgrades.CurrentCarLevel < VehicleLevelToVisible) { gameObject.SetActive(false); }
        if (random != 0) { gameObject.SetActive(false); }
    }
}
