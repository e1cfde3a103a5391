/*
 * Watches the spawned vehicle every frame and reports four kinds of stunt. Jumps run while no
 * wheel is grounded; wheelies and stoppies run while exactly two wheels touch on only the rear or
 * only the front axle; front and back flips are counted during jumps. Distance stunts measure
 * travel along world z from where the stunt began, raise their event every frame while active and
 * once more when they end, and keep totals and maxima. Flips add up rotation in degrees while
 * airborne and are reported on landing, and each detector also notifies QuestManager when it
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameToolkit.Localization;
using UnityEngine;

public class StuntDetector : MonoBehaviour
{
    [Serializable]
    public class DistanceDependsStunts
    {
        /// <summary>
        /// Distance is the live value of the stunt in progress and drops back to 0 when it ends;
        /// TotalDistance sums, and MaxDistance keeps the longest of, the stunts that have ended.
        /// </summary>
        public int TotalDistance;
        public int Distance;
        public int MaxDistance;
    }

    [Serializable]
    public class Flip
    {
        public bool IsDone { get; set; }
        public StuntEnum StuntName;
        /// <summary>
        /// Minimum dot product between the normalized angular velocity and the flip axis; 0.8
        /// accepts spin axes within about 37 degrees of that axis.
        /// </summary>
        public float Precision = 0.8f;
        /// <summary>
        /// Degrees of accumulated rotation needed to count one flip, so 320 counts a flip slightly
        /// short of a full turn.
        /// </summary>
        public float AngleThreshold = 320;
        public int Count;
        public float Progress;
    }

    public DistanceDependsStunts JumpProps;
    public DistanceDependsStunts WheelieProps;
    public DistanceDependsStunts StoppieProps;

    public LocalizedText JumpDistanceText;
    public LocalizedText WheelieDistanceText;
    public LocalizedText FrontFlipText;
    public LocalizedText BackFlipText;
    public LocalizedText StoppieDistanceText;

    public List<Flip> FlipList;
    private Flip FrontFlip;
    private Flip BackFlip;

    /// <summary>
    /// Each point is a pair: x holds the car's z when the stunt started, and y is 1 while the stunt
    /// is in progress, 0 otherwise.
    /// </summary>
    private Vector2 JumpPoint;
    private Vector2 WheeliePoint;
    private Vector2 StoppiePoint;

    /// <summary>
    /// Flips completed during a jump, added on landing in landing order.
    /// </summary>
    public List<Flip> SavedFlips;
    private GameManager gameManager;
    private ActiveVehicleProperties carProps;
    private Rigidbody rb;
    /// <summary>
    /// Handle of the running detection loop, kept so that a new spawn can stop it.
    /// </summary>
    private Coroutine detecting;

    public event Action<StuntDetector.Flip, LocalizedText> FlipDetectEvent;
    public event Action<StuntDetector.Flip, LocalizedText> FlipDoneEvent;
    public event Action<StuntDetector.DistanceDependsStunts, LocalizedText> JumpDetectEvent;
    public event Action<StuntDetector.DistanceDependsStunts, LocalizedText> WheelieDetectEvent;
    public event Action<StuntDetector.DistanceDependsStunts, LocalizedText> StoppieDetectEvent;

    void Awake()
    {
        gameManager = GameManager.Instance;
        gameManager.Spawner.VehicleInstantiatedEvent += OnVehicleSpawned;
        SavedFlips = new List<Flip>();
        // FlipList needs a BackFlip entry and a FrontFlip entry, or DetectFlip works on a null
        // flip; if a name appears twice, the last entry wins.
        for (int i = 0; i < FlipList.Count; i++)
        {
            if (FlipList[i].StuntName == StuntEnum.BackFlip)
            {
                BackFlip = FlipList[i];
            }

            if (FlipList[i].StuntName == StuntEnum.FrontFlip)
            {
                FrontFlip = FlipList[i];
            }
        }
    }

    /// <summary>
    /// Runs every frame from vehicle spawn onward; a new spawn replaces the loop.
    /// </summary>
    IEnumerator StuntDetecting()
    {
        while (true)
        {
            DetectJump();
            DetectFlip();
            DetectWheelie();
            DetectStoppie();
            yield return null;
        }
    }

    private void OnVehicleSpawned(ActiveVehicleProperties props)
    {
        carProps = props;
        rb = carProps.ActiveVehicleController.vehicleRigidbody;
        if (detecting != null)
        {
            StopCoroutine(detecting);
        }
        detecting = StartCoroutine(StuntDetecting());
    }

    private bool JumpCheck()
    {
        // Airborne means no wheel is grounded; without a GameManager this returns false.
        if (gameManager != null && gameManager.WheelsGroundedCount == 0)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// The z difference is cast to int before Abs, so it truncates: a start of 10.0 and a position
    /// of 13.7 give 3, and moving back to 6.5 also gives 3.
    /// </summary>
    int GetDistance(Vector2 point)
    {
        return Mathf.Abs((int)(carProps.CurrentCar.transform.position.z - point.x));
    }

    private void DetectJump()
    {
        if (JumpCheck())
        {
            // The first airborne frame records the start; later frames update Distance and raise
            // the event every frame.
            if (JumpPoint.y == 0)
            {
                JumpPoint.x = carProps.CurrentCar.transform.position.z;
                JumpPoint.y = 1;
            }
            else
            {
                JumpProps.Distance = GetDistance(JumpPoint);
                JumpDetectEvent?.Invoke(JumpProps, JumpDistanceText);
                QuestManager.Instance?.OnJumpDetect(JumpProps);
            }
        }
        else
        {
            // The first grounded frame after a jump folds the distance in and reports once more
            // with Distance 0; jumps of 12 and 7 give TotalDistance 19 and MaxDistance 12.
            if (JumpPoint.y == 1)
            {
                JumpProps.TotalDistance += JumpProps.Distance;
                JumpProps.MaxDistance = JumpProps.Distance > JumpProps.MaxDistance
                    ? JumpProps.Distance
                    : JumpProps.MaxDistance;
                JumpPoint.y = 0;
                JumpProps.Distance = 0;
                JumpDetectEvent?.Invoke(JumpProps, JumpDistanceText);
                QuestManager.Instance?.OnJumpDetect(JumpProps);
            }
        }
    }

    private void DetectStoppie()
    {
        // A stoppie needs exactly two grounded wheels, all on the front axle; DetectWheelie
        // applies the same test to the rear axle.
        if (gameManager.WheelsGroundedCount == 2 &&
            gameManager.GetGroundedWheelsAxles() == WheelAxle.Front)
        {
            if (StoppiePoint.y == 0)
            {
                StoppiePoint.x = carProps.CurrentCar.transform.position.z;
                StoppiePoint.y = 1;
            }
            else
            {
                StoppieProps.Distance = GetDistance(StoppiePoint);
                StoppieDetectEvent?.Invoke(StoppieProps, StoppieDistanceText);
                QuestManager.Instance?.OnStoppieDetect(StoppieProps);
            }
        }
        else
        {
            if (StoppiePoint.y == 1)
            {
                StoppieProps.TotalDistance += StoppieProps.Distance;
                StoppieProps.MaxDistance = StoppieProps.Distance > StoppieProps.MaxDistance
                    ? StoppieProps.Distance
                    : StoppieProps.MaxDistance;
                StoppiePoint.y = 0;
                StoppieProps.Distance = 0;
                StoppieDetectEvent?.Invoke(StoppieProps, StoppieDistanceText);
                QuestManager.Instance?.OnStoppieDetect(StoppieProps);
            }
        }
    }

    private void DetectWheelie()
    {
        if (gameManager.WheelsGroundedCount == 2 &&
            gameManager.GetGroundedWheelsAxles() == WheelAxle.Rear)
        {
            if (WheeliePoint.y == 0)
            {
                WheeliePoint.x = carProps.CurrentCar.transform.position.z;
                WheeliePoint.y = 1;
            }
            else
            {
                WheelieProps.Distance = GetDistance(WheeliePoint);
                WheelieDetectEvent?.Invoke(WheelieProps, WheelieDistanceText);
                QuestManager.Instance?.OnWheelieDetect(WheelieProps);
            }
        }
        else
        {
            if (WheeliePoint.y == 1)
            {
                WheelieProps.TotalDistance += WheelieProps.Distance;
                WheelieProps.MaxDistance = WheelieProps.Distance > WheelieProps.MaxDistance
                    ? WheelieProps.Distance
                    : WheelieProps.MaxDistance;
                WheeliePoint.y = 0;
                WheelieProps.Distance = 0;
                WheelieDetectEvent?.Invoke(WheelieProps, WheelieDistanceText);
                QuestManager.Instance?.OnWheelieDetect(WheelieProps);
            }
        }
    }

    private void DetectFlip()
    {
        if (JumpCheck())
        {
            // Spin about world -x feeds BackFlip and spin about +x feeds FrontFlip. Progress adds
            // angular speed in rad/s times frame time, converted to degrees: 6 rad/s held for 1 s
            // adds about 344, which passes the 320 threshold.
            if (Vector3.Dot(rb.angularVelocity.normalized, Vector3.left) >= BackFlip.Precision)
                BackFlip.Progress += rb.angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;
            if (Vector3.Dot(rb.angularVelocity.normalized, Vector3.right) >= FrontFlip.Precision)
                FrontFlip.Progress += rb.angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;

            // Reaching the threshold counts one flip and restarts Progress, so several flips in
            // one jump raise Count on the same object.
            if (BackFlip.Progress >= BackFlip.AngleThreshold)
            {
                BackFlip.IsDone = true;
                BackFlip.Progress = 0;
                BackFlip.Count++;
                FlipDetectEvent?.Invoke(BackFlip, BackFlipText);
            }

            if (FrontFlip.Progress >= FrontFlip.AngleThreshold)
            {
                FrontFlip.IsDone = true;
                FrontFlip.Progress = 0;
                FrontFlip.Count++;
                FlipDetectEvent?.Invoke(FrontFlip, FrontFlipText);
            }
        }
        else
        {
            // On landing, a flip that was not finished loses its partial Progress, so rotation
            // never carries over from one jump to the next.
            if (BackFlip.IsDone)
            {
                FlipDoneEvent?.Invoke(BackFlip, BackFlipText);
                QuestManager.Instance?.OnFlipDone(BackFlip);
                // The saved object is replaced with a fresh Flip, which restarts Count and IsDone,
                // so each saved entry holds the flips of one jump.
                SavedFlips.Add(BackFlip);
                // The new Flip keeps the Precision and AngleThreshold set in the inspector.
                BackFlip = new Flip { Precision = BackFlip.Precision, AngleThreshold = BackFlip.AngleThreshold };
                BackFlip.StuntName = StuntEnum.BackFlip;
            }
            else
                BackFlip.Progress = 0;

            if (FrontFlip.IsDone)
            {
                FlipDoneEvent?.Invoke(FrontFlip, FrontFlipText);
                QuestManager.Instance?.OnFlipDone(FrontFlip);
                SavedFlips.Add(FrontFlip);
                FrontFlip = new Flip { Precision = FrontFlip.Precision, AngleThreshold = FrontFlip.AngleThreshold };
                FrontFlip.StuntName = StuntEnum.FrontFlip;
            }
            else
                FrontFlip.Progress = 0;
        }
    }
}
