/*
 * Plays Animator triggers for vehicle changes, upgrades, game start and moves between garage and
 * street, and blends a material color during the two moves. It listens to CarSwitcher on the same
 * GameObject for the out and in triggers around a spawn. It listens to SceneController's
 * BeforeSceneFade for the game-start trigger. MoveToGarage, MoveToStreet and VehicleUpgraded are
 * the public entry points.
 */
using System.Collections;
using ScriptableObjects;
using UnityEngine;

namespace Garage
{
    public class VehicleAnimationHelper : MonoBehaviour
    {
        [SerializeField]
        private Material vehicleMaterial;

        [SerializeField]
        private Color streetBottomColor, inGarageBottomColor;

        [SerializeField]
        private float animDuration;

        private IEnumerator materialAnimation;

        private CarSwitcher cs;

        /// <summary>
        /// Trigger names are hashed once here so that SetTrigger avoids string lookups.
        /// </summary>
        private int animationTriggerUpgrade = Animator.StringToHash("upgrade");
        private int animationTriggerIn = Animator.StringToHash("changeIn");
        private int animationTriggerOut = Animator.StringToHash("changeOut");
        private int animationTriggerPurchased = Animator.StringToHash("purchased");
        private int animationTriggerGameStart = Animator.StringToHash("gameStart");
        private int animationTriggerToGarage = Animator.StringToHash("toGarage");
        private int animationTriggerToStreet = Animator.StringToHash("toStreet");

        private void OnEnable()
        {
            // Each subscription is skipped when the CarSwitcher or the SceneController instance is
            // missing; OnDisable repeats the same null checks.
            cs = GetComponent<CarSwitcher>();
            if (cs != null) cs.CarSpawnEvent += VehicleSpawned;
            if (cs != null) cs.BeforeCarSpawnEvent += BeforeCarSpawn;
            if (SceneController.Instance != null) SceneController.Instance.BeforeSceneFade += BeforeGameStart;
        }

        private void OnDisable()
        {
            if (cs != null) cs.CarSpawnEvent -= VehicleSpawned;
            if (cs != null) cs.BeforeCarSpawnEvent -= BeforeCarSpawn;
            if (SceneController.Instance != null) SceneController.Instance.BeforeSceneFade -= BeforeGameStart;
        }

        private void BeforeGameStart(SceneNamesEnum obj)
        {
            StartAnimation(animationTriggerGameStart);
        }

        private void BeforeCarSpawn()
        {
            StartAnimation(animationTriggerOut);
        }

        private void VehicleSpawned(CarProperties carProps)
        {
            StartAnimation(animationTriggerIn);
        }

        public void MoveToGarage()
        {
            StartAnimation(animationTriggerToGarage);
            AnimateVehicleMaterial(inGarageBottomColor);
        }

        public void MoveToStreet()
        {
            StartAnimation(animationTriggerToStreet);
            AnimateVehicleMaterial(streetBottomColor);
        }

        public void VehicleUpgraded()
        {
            StartAnimation(animationTriggerUpgrade);
        }

        private void StartAnimation(int trigger)
        {
            // Looked up on every call instead of cached, so it finds whatever Animator is on this
            // object or its children at that moment; with none, the trigger is skipped.
            Animator anim = transform.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.SetTrigger(trigger);
            }
        }

        private void AnimateVehicleMaterial(Color targetColor)
        {
            // Stopping the running blend keeps two coroutines from writing the color at once.
            if (materialAnimation != null)
                StopCoroutine(materialAnimation);
            materialAnimation = MaterialAnimate(targetColor);
            StartCoroutine(materialAnimation);
        }

        private IEnumerator MaterialAnimate(Color targetColor)
        {
            // Starts from the current value, so a move interrupted mid-blend continues from the
            // partly blended color.
            Color initColor = vehicleMaterial.GetColor("_ColorBleedRGB");
            float progress = 0f;
            // For example, with animDuration 0.5 and 0.2 s frames the fractions are 0.4, 0.8 and
            // 1.2 (clamped by Lerp), then the loop ends.
            while (progress / animDuration < 1f)
            {
                progress += Time.deltaTime;
                vehicleMaterial.SetColor("_ColorBleedRGB", Color.Lerp(initColor, targetColor, progress / animDuration ));
                yield return null;
            }
            // Snaps to the exact target, since the last frame's fraction need not land on 1.
            vehicleMaterial.SetColor("_ColorBleedRGB", targetColor);
            yield return null;
        }

    }
}
