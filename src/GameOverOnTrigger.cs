using UnityEngine;

public class GameOverOnTrigger : MonoBehaviour
{
    [SerializeField] private LayerMask triggerMask;

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders whose layer bit is set in triggerMask count; for example, layer 8 tests
        // bit 256.
        if ((triggerMask.value & (1 << other.gameObject.layer)) != 0)
        {
            GameManager.Instance.GameOverFromTrigger();
        }
    }
}
