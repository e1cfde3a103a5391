using UnityEngine;

public class NewHighscoreEffects : MonoBehaviour
{
    [SerializeField] private ParticleSystem effect;
    private void Start()
    {
        // Subscribed in Start but removed in OnDisable, so after being disabled and re-enabled it
        // is no longer subscribed.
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
