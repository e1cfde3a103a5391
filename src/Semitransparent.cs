/*
 * Fades materials by the car's distance. While the current car is within distanceThreshold, each
 * frame sets the materials' _Opacity by mapping distance 0 to threshold linearly onto the slider's
 * min to max.
 */
using UnityEngine;

public class Semitransparent : MonoBehaviour
{
    [SerializeField] [Sirenix.OdinInspector.MinMaxSlider(0, 1)]
    private Vector2 transparanceRange = Vector2.zero;
    [SerializeField] private float distanceThreshold = 10;
    private Transform currentCarTransform;
    [SerializeField] private Material[] materials;

    void Start()
    {

    }

    void Update()
    {
        if (GameManager.Instance.CurrentVehicleProperties != null)
        {
            if (currentCarTransform == null)
            {
                currentCarTransform = GameManager.Instance.CurrentVehicleProperties.CurrentCar.transform;
            }
            if (currentCarTransform != null)
            {
                float distance = Vector3.Distance(transform.position, currentCarTransform.position);

                // Outside the threshold nothing is written, so the opacity keeps whatever value
                // the last nearby frame set.
                if (distance < distanceThreshold)
                {
                    distance = Mathf.Clamp(distance, 0, distanceThreshold);

                    float oldMin = 0;
                    float oldMax = distanceThreshold;

                    float newMin = transparanceRange.x;
                    float newMax = transparanceRange.y;

                    float OldValue = distance;

                    // For example, with range 0.2 to 1, threshold 10 and distance 5, the result is
                    // (0.8/10)*5+0.2 = 0.6.
                    float transparance = ((newMax - newMin) / (oldMax - oldMin)) * (OldValue - oldMin) + newMin;


                    for (int i = 0; i < materials.Length; i++)
                    {
                        // Every renderer using these materials shows the change.
                        materials[i].SetFloat("_Opacity", transparance);
                    }
                }
            }
        }
    }
}
