using UnityEngine;

public class NewHighscoreEffects : MonoBehaviour
{
    [SerializeField] private ParticleSystem effect;
    private void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so it is subscribed again when
        // re-enabled.
        GameManager.Instance.NewHighscoreEvent += NewHighscore;
    }
    private void OnDisable()
    {
        GameManager.Instance.NewHighscoreEvent -= NewHighscore;
    }
    private void NewHighscore()
    {
        if (effect != null)
        {
            Vector3 pos = Camera.main.transform.position;
            // Keeps the effect's own x but places it 7 units above the camera at the camera's
            // depth.
            effect.transform.position = new Vector3(effect.transform.position.x, pos.y + 7, pos.z);
            effect.Play();
        }
    }
}
