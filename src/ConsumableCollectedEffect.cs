/*
 * Plays a particle burst tinted by item kind whenever the ItemsDetector on the same object reports
 * a pickup; OnEnable subscribes and OnDisable unsubscribes, and with no detector neither does
 * anything.
 */
using UnityEngine;
using ScriptableObjects;
public class ConsumableCollectedEffect : MonoBehaviour {
    [SerializeField] ConsumableItemsContainerScriptableObj consumableItemsSO;
    [SerializeField] ParticleSystem ps;
    ItemsDetector itemsDetector;

    void OnEnable()
    {
        itemsDetector = GetComponent<ItemsDetector>();
        if (itemsDetector == null)
            return;

        itemsDetector.ItemDetectEvent += OnItemDetected;
    }

    void OnDisable()
    {
        if (itemsDetector == null)
            return;

        itemsDetector.ItemDetectEvent -= OnItemDetected;
    }

    private void OnItemDetected(ConsumableItemsEnum item)
    {
        var main = ps.main;
        // The color is looked up by item kind and must be set before Play so the new burst starts
        // with it.
        main.startColor = consumableItemsSO.itemsColors[item];
        ps.Play();
    }
}
