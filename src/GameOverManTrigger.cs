/*
 * Ends the game as rolled over the first time this body collides with anything on the scanned
 * layers.
 */
using UnityEngine;

public class GameOverManTrigger : MonoBehaviour
{
    public LayerMask ScanLayers;
    bool rolledOver;

    private void OnCollisionEnter(Collision other)
    {
        // enabled is checked because Unity still sends collision messages to a disabled component.
        if (!rolledOver && enabled )
        {
            // Turns the layer index into a bit and tests it against the mask; a zero result means
            // the layer is not scanned.
            if ((1 << other.gameObject.layer & ScanLayers.value) == 0)
            {
                return;
            }

            rolledOver = true;
            GameManager.Instance.GameOver(GameOverCasesEnum.RolledOver);
        }
    }
}
