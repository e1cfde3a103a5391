/*
 * Reports to GameManager when this object comes within DistanceToCar of the current car and when
 * it leaves that range. A coroutine checks the distance once per second and reports only when the
 * state changes, so each appearance is followed by at most one matching disappearance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImAliveCMInteractObject : MonoBehaviour {
    public float DistanceToCar = 25;

    public CMInteractibleCategoryEnum ObjCategory;

    Coroutine CheckCoroutine;

    IEnumerator CheckDistance() {
        bool alive = false;
        // Loops until the object is destroyed or disabled; stopping it skips the final disappear
        // report.
        while (true) {
            var nowNear = IsNear(transform.position);
            if (nowNear && !alive) {
                alive = true;
                GameManager.Instance?.OnCMInteractObjAppear(ObjCategory);
            } else if (!nowNear & alive) {
                alive = false;
                GameManager.Instance?.OnCMInteractObjDissapear(ObjCategory);
            }

            yield return new WaitForSeconds(1f);
        }
    }

    void Start() {
        CheckCoroutine = StartCoroutine(CheckDistance());
    }

    bool IsNear(Vector3 position) {
        // With no manager or no current car properties, the object counts as near, so it reports
        // an appearance.
        if (GameManager.Instance == null || GameManager.Instance.CurrentVehicleProperties == null)
            return true;

        return Mathf.Abs(Vector3.Distance(position, GameManager.Instance.CurrentVehicleProperties.CurrentCar.transform.position)) < DistanceToCar;
    }
}
