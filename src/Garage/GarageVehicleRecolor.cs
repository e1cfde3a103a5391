/*
 * Recolors the garage vehicle's materials and a set of particle systems from the current car's
 * chosen color scheme. A click advances the stored color index, then recolors with a timed blend
 * and a particle burst. Each CarSwitcher spawn reapplies the stored scheme at once after
 * colorChangeDelay. Both paths go through StopThenStartCoroutine, so only one UpdateMaterials
 * coroutine runs and a newer request replaces an unfinished blend.
 */
using ScriptableObjects;
using System.Collections;
using UnityEngine;

namespace Garage
{
    public class GarageVehicleRecolor : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] particleSystems;

        [SerializeField]
        private CarSwitcher carSwitcher;

        [SerializeField]
        private Material[] vehicleMaterials;

        [SerializeField]
        private float colorChangeDuration = 0.4f, colorChangeDelay;

        private IEnumerator updateMaterials;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the handler off CarSwitcher while
        /// this object is disabled; carSwitcher must be assigned.
        /// </summary>
        private void OnEnable()
        {
            carSwitcher.CarSpawnEvent += OnVehicleChanged;
        }

        private void OnDisable()
        {
            carSwitcher.CarSpawnEvent -= OnVehicleChanged;
        }

        public void OnMouseUpAsButton()
        {
            if (DataController.Instance != null)
            {
                CarsData carData = DataController.Instance.GetCarData();
                CarProperties currCar = DataController.Instance.GetCurrentCarProperties();

                int colorsCount = currCar.colors.Length;
                // Cycles with wraparound: with 3 colors, index 2 becomes (2 + 1) % 3 = 0.
                int newColor = (carData.color + 1) % colorsCount;
                // Stored in the car data so that GetColorScheme, which reads it back, picks the
                // new scheme.
                carData.color = newColor; // new color here

                UpdateMaterialsAndParticles(currCar);

                // Only the first particle system is played, though all of them were recolored.
                particleSystems[0].Play();
            }
        }

        private void UpdateMaterialsAndParticles(CarProperties props)
        {
            CarProperties.ColorScheme colorScheme = GetColorScheme();

            UpdateParticles(colorScheme);
            StopThenStartCoroutine(ref updateMaterials, UpdateMaterials(colorScheme, colorChangeDelay, true));
        }

        private void UpdateParticles(CarProperties.ColorScheme colorScheme)
        {
            // Particle system i takes colors[i % 3], so with five systems the order is R, G, B, R,
            // G.
            Color[] colors = { colorScheme.colorR, colorScheme.colorG, colorScheme.colorB };

            for (int i = 0; i < particleSystems.Length; i++)
            {
                var main = particleSystems[i].main;
                var color = main.startColor;
                color.color = colors[i % colors.Length];
                main.startColor = color;
            }
        }

        private CarProperties.ColorScheme GetColorScheme()
        {
            int carColorIndex = DataController.Instance.GetCarData().color;

            // Indexes the current car's colors by its stored color index; both are read from
            // DataController at call time.
            return DataController.Instance.GetCurrentCarProperties().colors[carColorIndex];
        }

        private void OnVehicleChanged(CarProperties props)
        {
            CarProperties.ColorScheme colorScheme = GetColorScheme();

            StopThenStartCoroutine(ref updateMaterials, UpdateMaterials(colorScheme, colorChangeDelay, false));
        }

        /// <summary>
        /// ref lets the field itself be replaced, so the next call stops the coroutine started
        /// here.
        /// </summary>
        private void StopThenStartCoroutine(ref IEnumerator oldCoroutine, IEnumerator newCoroutine)
        {
            if (oldCoroutine != null)
                StopCoroutine(oldCoroutine);

            oldCoroutine = newCoroutine;
            StartCoroutine(oldCoroutine);
        }

        private IEnumerator UpdateMaterials(CarProperties.ColorScheme colorScheme, float delay, bool animated)
        {
            yield return new WaitForSeconds(delay);

            if (animated)
            {
                float timeElapsed = 0f;
                // The blend starts from the colors now on the first material, so an interrupted
                // blend continues from where it stopped.
                Material mat = vehicleMaterials[0];
                CarProperties.ColorScheme prevColorScheme = new CarProperties.ColorScheme(mat.GetColor("_ColorR"), mat.GetColor("_ColorG"), mat.GetColor("_ColorB"));

                while (timeElapsed < colorChangeDuration)
                {
                    timeElapsed += Time.deltaTime;

                    // t passes 1 on the last frame; Color.Lerp clamps it, and the final apply
                    // below sets the exact target.
                    float t = timeElapsed / colorChangeDuration;

                    ApplyColorsToMaterial(Color.Lerp(prevColorScheme.colorR, colorScheme.colorR, t),
                                          Color.Lerp(prevColorScheme.colorG, colorScheme.colorG, t),
                                          Color.Lerp(prevColorScheme.colorB, colorScheme.colorB, t));
                    yield return null;
                }
            }

            ApplyColorsToMaterial(colorScheme.colorR, colorScheme.colorG, colorScheme.colorB);
        }

        private void ApplyColorsToMaterial(Color colorR, Color colorG, Color colorB)
        {
            for (int i = 0; i < vehicleMaterials.Length; i++)
            {
                // SetColor on these material assets changes every renderer that shares them.
                vehicleMaterials[i].SetColor("_ColorR", colorR);
                vehicleMaterials[i].SetColor("_ColorG", colorG);
                vehicleMaterials[i].SetColor("_ColorB", colorB);
            }
        }
    }
}
