/*
 * Applies a car's equipped perks: each perk has a level from 0 to MaxLevel and an equipped flag,
 * both loaded from saved car data. A perk's strength comes from mapping its level through
 * progressCurve and lerping between that perk's PerksBounds min and max. When an upgrade is
 * applied and a vehicle controller is known, the levels and flags are reloaded, increments are
 * added to wheel friction, flip force and center of mass, and the magnet range and wings power are
 * worked out. A per-frame Checker coroutine turns flip and jerrycan events and a fall in fuel into
 * timed nitro bursts, and the nitro item does the same. Every burst goes through EnableNitro, so
 * only one burst runs at a time. Update pulls collected-in-range items toward the car and applies
 * wing lift while it falls through the air.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NWH.VehiclePhysics;
using UnityEngine;
using DataContainerJson;

public class CarEquipment : MonoBehaviour
{
    #region Private Fields
    /// <summary>
    /// Levels run from 0 to this value; GetGradeValue divides by it, so level 2 becomes 0.5 before
    /// the curve is applied.
    /// </summary>
    public const int MaxLevel = 4;
    private VehicleController controller;
    public delegate void EnableNitroDelegate(float duration);
    /// <summary>
    /// Handlers of ChangeNitroDurationEvent may rewrite a burst's length; with several subscribers,
    /// only the last one's return value is kept.
    /// </summary>
    public delegate float NitroDurationDelegate(float duration);
    /// <summary>
    /// Maps level/MaxLevel, a value from 0 to 1, to the lerp factor used for every perk; Mathf.Lerp
    /// and Vector3.Lerp clamp that factor to 0..1 again.
    /// </summary>
    public AnimationCurve progressCurve;
    // Game manager and Player component
    private GameManager gameManager;
    private ActiveVehicleProperties props;
    private CarUpgrade upgrades;
    private IEnumerator fuelBoost;
    /// <summary>
    /// Fuel amount seen on the previous low-fuel check. It starts at 0, so the first check only
    /// records the current amount.
    /// </summary>
    private float lastFuelAmount;
    private Vector3 velocity;
    /// <summary>
    /// Items farther than this from the car are not attracted. It is set only by SetMagnetPower and
    /// stays 0 until then.
    /// </summary>
    private float magnetPowerDistance;

    #region Perks

    #region Levels
    [SerializeField, Range(0, MaxLevel)] private int wingsLevel;
    [SerializeField, Range(0, MaxLevel)] private int wheelSpikesLevel;
    [SerializeField, Range(0, MaxLevel)] private int centerOfMassLevel;
    [SerializeField, Range(0, MaxLevel)] private int nitroLevel;
    [SerializeField, Range(0, MaxLevel)] private int flipForceLevel;
    [SerializeField, Range(0, MaxLevel)] private int lowFuelBoostLevel;
    [SerializeField, Range(0, MaxLevel)] private int jerrycanEngineBoostLevel;
    [SerializeField, Range(0, MaxLevel)] private int flipEngineBoostLevel;
    [SerializeField, Range(0, MaxLevel)] private int magnetLevel;
    public Bounds PerksBounds;

    /// <summary>
    /// Per-perk ranges that a graded level is lerped across. CenterOfMass is the full offset
    /// reached at the top grade, lerped from zero.
    /// </summary>
    [System.Serializable]
    public class Bounds
    {
        public MinMax Wings;
        public MinMax WheelSpikes;
        public MinMax EngineBoostAfterFlip;
        public MinMax LowFuelEngineBoost;
        public MinMax Magnet;
        public MinMax JerrycanEngineBoost;
        public Vector3 CenterOfMass;
        public MinMax FlipForceBoost;
        public MinMax NitroTimer;
    }
    #endregion
    #region Accessers
    /// <summary>
    /// Each level setter drops values outside 0..MaxLevel and keeps the old level, so an
    /// out-of-range saved level leaves that perk where it was.
    /// </summary>
    public int MagnetLevel { get => magnetLevel; set
        {
            if (value < 0 || value > MaxLevel) return;
            magnetLevel = value;
        }
    }
    public int LowFuelBoosterLevel { get => lowFuelBoostLevel; set
        {
            if (value < 0 || value > MaxLevel) return;
            lowFuelBoostLevel = value;
        }
    }
    public int FlipEngineBoostLevel { get => flipEngineBoostLevel; set
        {
            if (value < 0 || value > MaxLevel) return;
            flipEngineBoostLevel = value;
        }
    }
    public int JerrycanEngineBoostLevel { get => jerrycanEngineBoostLevel; set
        {
            if (value < 0 || value > MaxLevel) return;
            jerrycanEngineBoostLevel = value;
        }
    }
    public int WingsLevel { get => wingsLevel; set
        {
            if (value < 0 || value > MaxLevel) return;
            wingsLevel = value;
        } 
    }
    public int CenterOfMass { get => centerOfMassLevel; set
        {
            if (value < 0 || value > MaxLevel) return;
            centerOfMassLevel = value;
        }
    }
    public int NitroLevel { get => nitroLevel; set
        {
            if (value < 0 || value > MaxLevel) return;
            nitroLevel = value;
        }
    }
    public int FlipForceLevel
    {
        get => flipForceLevel;
        set
        {
            if (value < 0 || value > MaxLevel) return;
            flipForceLevel = value;
        }
    }
    public int WheelSpikesLevel
    {
        get => wheelSpikesLevel;
        set
        {
            if (value < 0 || value > MaxLevel) return;
            wheelSpikesLevel = value;
        }
    }
    #endregion

    // Lists and event delegates for magnets and nitro boosts
    private List<EquipmentData> perks;
    /// <summary>
    /// Equipped flags per perk; SetEquipmentData writes them and IsBoostEnabled and the boost
    /// checks read them.
    /// </summary>
    public BoostsState BoostsEnabled;
    /// <summary>
    /// Items being pulled toward the car: OnItemVisible adds them, Update prunes them, and Start
    /// creates the list.
    /// </summary>
    public List<SetItemType> magntesList = null;
    public event EnableNitroDelegate EnableNitroEvent;
    public event NitroDurationDelegate ChangeNitroDurationEvent;
    [System.Serializable]
    public class BoostsState
    {
        public bool EnableMagnet;
        public bool EnableWings;
        public bool EnableEngineFlipBoost;
        public bool EnableJerrycanBoost;
        public bool EnableLowFuelBoost;
        public bool EnableFlipForce;
        public bool EnableNitroTimerBoost;
        public bool EnableCeneterOfMass;
        public bool EnableSpikes;
    }

    #endregion
    #region Components
    private Refs refs;
    public class Refs
    {
        public WindageResistance WindResist;
        public CenterOfMass COM;
        public ItemsDetector itemsDetector;
    }
    #endregion //Player scripts and components
    #region Params
    private BaseParams baseParams;
    public class BaseParams
    {
        public Vector3 BaseResist;
        public Vector3 BaseWingsPower = new Vector3(0, 1, 0.5f);
        public Vector3 CenterOfMass;
    }
    #endregion //Base params
    #region State
    /// <summary>
    /// Raised by the flip and jerrycan events and cleared by Checker once it has fired the matching
    /// boost.
    /// </summary>
    private TasksDone tasksDone;
    public class TasksDone
    {
        public bool Flip;
        public bool JerrycanUsed;
    }
    #endregion
    #region Calculated values
    private CalculatedValues calcValues;
    public class CalculatedValues
    {
        public float WingsPowerGarde;
        public float LerpedWingsPower;
    }
    #endregion
    #endregion
    #region Private methods
    // Called when an item is visible to the camera
    void OnItemVisible(SetItemType item, Transform itemTransform)
    {
        // Only items within magnet range are taken. Nitro items are never attracted, and an item
        // already in the list is not added again.
        if (Vector3.Distance(transform.position, itemTransform.position) <= magnetPowerDistance)
        {
            if (item.ItemTypeEnum == ConsumableItemsEnum.Nitro) return;
            if (item.SpawnedObjDetails.SpawnedObjLink != null && magntesList.FirstOrDefault(arg => arg == item) == null)
            {
                magntesList.Add(item);
            }

        }
    }

    IEnumerator EnableNitroCoroutine(float duration)
    {
        // Subscribers may change the duration before the nitro listeners are told and before the
        // engine is boosted.
        if (ChangeNitroDurationEvent != null)
        {
            duration = ChangeNitroDurationEvent(duration);
        }
        if (EnableNitroEvent != null)
        {
            EnableNitroEvent(duration);
        }
        controller.engine.forcedInduction.useForcedInduction = true;
        yield return new WaitForSeconds(duration);
        controller.engine.forcedInduction.useForcedInduction = false;
    }
    private Coroutine nitroCoroutine;
    private Coroutine checkerCoroutine;
    //Call when player uses nitro item
    public void EnableNitro(float duration)
    {
        // A new burst replaces the running one rather than adding to it. For example, a 3 s burst
        // at t=0 followed by another 3 s burst at t=2 keeps induction on until t=5.
        if (nitroCoroutine != null)
        {
            StopCoroutine(nitroCoroutine);
        }
        nitroCoroutine = StartCoroutine(EnableNitroCoroutine(duration));
    }
    #region Boosts
    /// <summary>
    /// With, say, Min 2, Max 10 and a graded value of 0.5, items within 6 units are pulled in.
    /// </summary>
    public void SetMagnetPower()
    {
        var grade = GetGradeValue(MagnetLevel);
        //Set MagnetPower for OnItemVisible method, change by changing magnetPower value
        magnetPowerDistance = Mathf.Lerp(PerksBounds.Magnet.Min, PerksBounds.Magnet.Max, grade);
    }
    #endregion
    #endregion
    public void SetEquippedPerkData()
    {
        // Perks are not applied in the intro scene; a scene run without SceneController (a developer's) gets them.
        if (SceneController.Instance != null && SceneController.Instance.CurrentScene == SceneNamesEnum.IntroScene) return;
        // Saved entries are applied in order, so if a perk type appears twice the later entry
        // wins.
        perks = DataController.Instance.GetCarData().InventoryEquipment;
        for (int i = 0; i < perks.Count; i++)
        {
            SetEquipmentData(perks[i]);
        }
    }
    public bool IsBoostEnabled(EquipmentEnum type)
    {
        // A type not listed below falls through and reports false.
        var enable = false;
        switch (type)
        {
            case EquipmentEnum.Magnet:
                enable = BoostsEnabled.EnableMagnet;
                break;
            case EquipmentEnum.Wings:
                enable = BoostsEnabled.EnableWings;
                break;
            case EquipmentEnum.EngineBoostFlip:
                enable = BoostsEnabled.EnableEngineFlipBoost;
                break;
            case EquipmentEnum.EngineBoostJerrycan:
                enable = BoostsEnabled.EnableJerrycanBoost;
                break;
            case EquipmentEnum.LowFuelBoost:
                enable = BoostsEnabled.EnableLowFuelBoost;
                break;
            case EquipmentEnum.FlipForce:
                enable = BoostsEnabled.EnableFlipForce;
                break;
            case EquipmentEnum.NitroTimer:
                enable = BoostsEnabled.EnableNitroTimerBoost;
                break;
            case EquipmentEnum.CenterOfMass:
                enable = BoostsEnabled.EnableCeneterOfMass;
                break;
            case EquipmentEnum.Spikes:
                enable = BoostsEnabled.EnableSpikes;
                break;
        }
        return enable;
    }
    public void SetEquipmentData(EquipmentData perk)
    {
        // Levels go through the range-checked setters, but the equipped flag is copied as is. A
        // type not listed in the switch is ignored.
        switch (perk.TypeName)//type = equipment type name
        {
            case EquipmentEnum.Magnet:
                MagnetLevel = perk.level;
                BoostsEnabled.EnableMagnet = perk.Equipped;
                break;
            case EquipmentEnum.Wings:
                WingsLevel = perk.level;
                BoostsEnabled.EnableWings = perk.Equipped;
                break;
            case EquipmentEnum.EngineBoostFlip:
                FlipEngineBoostLevel = perk.level;
                BoostsEnabled.EnableEngineFlipBoost = perk.Equipped;
                break;
            case EquipmentEnum.EngineBoostJerrycan:
                JerrycanEngineBoostLevel = perk.level;
                BoostsEnabled.EnableJerrycanBoost = perk.Equipped;
                break;
            case EquipmentEnum.LowFuelBoost:
                LowFuelBoosterLevel = perk.level;
                BoostsEnabled.EnableLowFuelBoost = perk.Equipped;
                break;
            case EquipmentEnum.FlipForce:
                FlipForceLevel = perk.level;
                BoostsEnabled.EnableFlipForce = perk.Equipped;
                break;
            case EquipmentEnum.NitroTimer:
                NitroLevel = perk.level;
                BoostsEnabled.EnableNitroTimerBoost = perk.Equipped;
                break;
            case EquipmentEnum.CenterOfMass:
                CenterOfMass = perk.level;
                BoostsEnabled.EnableCeneterOfMass = perk.Equipped;
                break;
            case EquipmentEnum.Spikes:
                WheelSpikesLevel = perk.level;
                BoostsEnabled.EnableSpikes = perk.Equipped;
                break;
        }
    }
    private void Awake()
    {
        // This may be null; OnEnable and JumpCheck test it before use.
        gameManager = GameManager.Instance;
        upgrades = GetComponent<CarUpgrade>();
        refs = new Refs();
        baseParams = new BaseParams();
        tasksDone = new TasksDone();
        // The helper objects are built here because OnEnable, which runs after Awake, subscribes
        // through refs.
        calcValues = new CalculatedValues();


        refs.WindResist = GetComponent<WindageResistance>();
        refs.COM = GetComponent<CenterOfMass>();
        refs.itemsDetector = GetComponent<ItemsDetector>();
        
        // Wind drag and the center-of-mass offset are recorded as they stand before any perk
        // changes them.
        baseParams.BaseResist = refs.WindResist.DragMultiplier;
        baseParams.CenterOfMass = refs.COM.centerOfMassOffset;
    }

    private void Start()
    {
        magntesList = new List<SetItemType>();
    }
    // Event subscription and unsubscription methods
    #region Events Methods
    private void OnEnable()
    {
        if (gameManager != null)
        {
            // The vehicle controller arrives through this event; until then OnUpgradeApply returns
            // without doing anything.
            gameManager.Spawner.VehicleInstantiatedEvent += OnVehicleInstanted;
        }
        upgrades.UpgradeApplyEvent += OnUpgradeApply;
        refs.itemsDetector.ItemDetectEvent += OnItemDetect;
        if (gameManager != null)
        {
            gameManager.StuntsDetector.FlipDoneEvent += OnFlipDone;
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.ItemVisibleByCameraEvent += OnItemVisible;
        }
    }
    private void OnDisable()
    {
        if (gameManager != null)
        {
            gameManager.Spawner.VehicleInstantiatedEvent -= OnVehicleInstanted;
        }
        upgrades.UpgradeApplyEvent -= OnUpgradeApply;
        refs.itemsDetector.ItemDetectEvent -= OnItemDetect;
        if (gameManager != null)
        {
            gameManager.StuntsDetector.FlipDoneEvent -= OnFlipDone;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.ItemVisibleByCameraEvent -= OnItemVisible;
        }
    }
    private void OnFlipDone(StuntDetector.Flip obj, GameToolkit.Localization.LocalizedText text)
    {
        // Only records the flip; Checker fires the boost on its next pass if the flip boost is
        // equipped.
        tasksDone.Flip = true;
    }

    private void OnItemDetect(ConsumableItemsEnum item)
    {
        switch (item)
        {
            case ConsumableItemsEnum.Nitro:
                // Nitro length grows with the nitro level between NitroTimer min and max, while the
                // nitro timer perk is equipped; otherwise it is the min.
                var duration = BoostsEnabled.EnableNitroTimerBoost ? GetGradeValue(nitroLevel) : 0;
                var durationLerped = Mathf.Lerp(PerksBounds.NitroTimer.Min, PerksBounds.NitroTimer.Max, duration);
                EnableNitro(durationLerped);
                break;
            case ConsumableItemsEnum.Jerrycan:
                // Recorded for Checker, which turns it into an engine boost if the jerrycan perk
                // is equipped.
                tasksDone.JerrycanUsed = true;
                break;
        }
    }

    private void OnUpgradeApply()
    {
        // An upgrade applied before the vehicle is instantiated is skipped entirely.
        if (controller == null)
        {
            return;
        }
        // Levels and flags are reloaded first, since every step below reads them.
        SetEquippedPerkData();
        // Each applied upgrade restarts the Checker loop rather than adding another.
        if (checkerCoroutine != null)
        {
            StopCoroutine(checkerCoroutine);
        }
        checkerCoroutine = StartCoroutine(Checker());
        if (BoostsEnabled.EnableSpikes)
        {
            // Spikes, flip force and center of mass are added on top of the values that
            // SetCarData's grade setters have just set, so each apply adds them once.
            EquipSpikes();
        }
        if (BoostsEnabled.EnableCeneterOfMass)
        {
            SetCenterOfMass();
        }
        
        if (BoostsEnabled.EnableFlipForce)
        {
            SetFlipForceBoost();
        }
        if (BoostsEnabled.EnableMagnet)
        {
            SetMagnetPower();
        }
        if (BoostsEnabled.EnableWings)
        {
            EquipWings();
        }
    }
    private void EquipWings()
    {
        // The wings power is stored here and read by UseWings on every airborne frame.
        calcValues.WingsPowerGarde = GetGradeValue(WingsLevel);
        calcValues.LerpedWingsPower = Mathf.Lerp(PerksBounds.Wings.Min, PerksBounds.Wings.Max, calcValues.WingsPowerGarde);
    }
    private void OnVehicleInstanted(ActiveVehicleProperties properties)
    {
        props = properties;
        controller = props.ActiveVehicleController;
    }
    #endregion
    #region Boost State Check
    /// <summary>
    /// Example: level 3 gives 3/4 = 0.75, which progressCurve then maps to the lerp factor.
    /// </summary>
    float GetGradeValue(int grade)
    {
        float val = (float)grade / MaxLevel;
        val = progressCurve.Evaluate(val);
        return val;
    }
    bool JumpCheck()
    {
        // Airborne means GameManager counts no grounded wheels; without a GameManager this returns
        // false, so wings never push.
        if (gameManager && gameManager.WheelsGroundedCount == 0)
        {
            return true;
        }
        return false;
    }
    IEnumerator UseEngineBoost(float duration)
    {
        controller.engine.forcedInduction.useForcedInduction = true;
        yield return new WaitForSeconds(duration);
        controller.engine.forcedInduction.useForcedInduction = false;
    }
    void LowFuelBooster()
    {
        if (controller == null)
        {
            return;
        }
        var lowFuelLvl = GetGradeValue(LowFuelBoosterLevel);
        // Example: with Min 10, Max 20 and a grade of 0.5, the threshold is 15, and a boost fires
        // when fuel goes from above 15 to 15 or below.
        var fuelThreshold = Mathf.Lerp(PerksBounds.LowFuelEngineBoost.Min, PerksBounds.LowFuelEngineBoost.Max, lowFuelLvl);

        //Check fuel: the boost fires once, on the frame the fuel falls to the threshold
        if (lastFuelAmount > fuelThreshold && controller.fuel.Amount <= fuelThreshold)
        {
            // Low fuel gives a fixed 3 s burst through EnableNitro, like the other boosts.
            EnableNitro(3);
        }
        lastFuelAmount = controller.fuel.Amount;
    }
    /// <summary>
    /// Runs once per frame until OnUpgradeApply stops it, or until the controller is missing while
    /// a SceneController exists.
    /// </summary>
    IEnumerator Checker()
    {
        while (true)
        {
            if (controller == null)
            {
                // Without a SceneController, the VehicleController on this same object is used;
                // with one, a missing controller ends the loop.
                if (SceneController.Instance == null)
                {
                    controller = GetComponent<VehicleController>();
                }
                else
                {
                    Debug.Log($"Need to delete car prefab on level.scene");
                    break;
                }
            }
            //Check Engine Boost Flip Bonus
            if (tasksDone.Flip && BoostsEnabled.EnableEngineFlipBoost)
            {
                var flipLvl = GetGradeValue(FlipEngineBoostLevel);
                var flipLerped = Mathf.Lerp(PerksBounds.EngineBoostAfterFlip.Min, PerksBounds.EngineBoostAfterFlip.Max, flipLvl);
                EnableNitro(flipLerped);
                // Clearing the flag makes each flip fire once; several flips between two checks
                // fire only one boost.
                tasksDone.Flip = false;
            }
            //Check Engine Boost Jerrycan
            if (tasksDone.JerrycanUsed && BoostsEnabled.EnableJerrycanBoost)
            {
                var jerrycanLvl = GetGradeValue(JerrycanEngineBoostLevel);
                var jerrycanLerped = Mathf.Lerp(PerksBounds.JerrycanEngineBoost.Min, PerksBounds.JerrycanEngineBoost.Max, jerrycanLvl);
                EnableNitro(jerrycanLerped);
                // Cleared like the flip flag, so one boost is fired per check in which the flag
                // was raised.
                tasksDone.JerrycanUsed = false;
            }
            //Check Low fuel Nitro boost
            if (BoostsEnabled.EnableLowFuelBoost)
            {
                LowFuelBooster();
            }
            yield return null;
        }
    }
    #endregion
    #region Item Attract and Wings boosts
    private void Update()
    {

        // Handle magnet mechanics for collecting items
        if (BoostsEnabled.EnableMagnet)
        {
            // Items move toward the car at 15 units per second, whatever the frame rate.
            for (int i = 0; i < magntesList.Count; i++)
            {
                // Items that are already picked up, or whose spawned object is gone, are dropped
                // from the list.
                if (!magntesList[i].SpawnedObjDetails.IsPickedUp && magntesList[i].SpawnedObjDetails.SpawnedObjLink != null)
                {

                    var link = magntesList[i].SpawnedObjDetails.SpawnedObjLink.transform;
                    link.position = Vector3.MoveTowards(link.position, transform.position, Time.deltaTime * 15f);
                }
                else
                {
                    // The index steps back so the item that shifts into this slot is not skipped.
                    magntesList.Remove(magntesList[i]);
                    i--;
                }
            }
        }
        // Handle wings boost mechanics
        if (BoostsEnabled.EnableWings)
        {
            UseWings();
        }
    }
    #region Calculate
    private void UseWings()
    {
        if (controller == null)
        {
            return;
        }
        // A forward speed at or above this gives full wing force.
        var maxForwardSpeed = 10;

        var velY = controller.vehicleRigidbody.velocity.y;
        var forwardSpeed = controller.vehicleRigidbody.velocity.z;
        // Lift applies only while airborne and falling faster than 2 units per second.
        if (JumpCheck() && velY < -2)
        {
            // Example: a velocity.z of 5 gives 0.5, so the push is half of BaseWingsPower times
            // the wings power; a backward speed gives 0.
            var anglePowerByVelZ = Mathf.Clamp01(forwardSpeed / maxForwardSpeed);
            var finalForce = baseParams.BaseWingsPower * calcValues.LerpedWingsPower * anglePowerByVelZ * Time.deltaTime;
            // VelocityChange ignores mass, and the deltaTime factor spreads the push over the
            // frames of the fall.
            controller.vehicleRigidbody.AddForce(finalForce, ForceMode.VelocityChange);
        }
    }
    #endregion
    #endregion
    #region Equipment Boosts

    // Method to equip wheel spikes
    private void EquipSpikes()
    {
        // The same increment goes to every wheel's forward friction coefficient.
        var grade = GetGradeValue(wheelSpikesLevel);
        for (int i = 0; i < controller.Wheels.Count; i++)
        {
            controller.Wheels[i].WheelController.forwardFriction.forceCoefficient += Mathf.Lerp(PerksBounds.WheelSpikes.Min, PerksBounds.WheelSpikes.Max, grade);
        }
    }
    // Method to set the flip force for the vehicle controller
    private void SetFlipForceBoost()
    {
        var grade = GetGradeValue(flipForceLevel);
        controller.flipControl.FlipForce += Mathf.Lerp(PerksBounds.FlipForceBoost.Min, PerksBounds.FlipForceBoost.Max, grade);
    }
    // Method to set the center of mass for the rigidbody component
    private void SetCenterOfMass()
    {
        var grade = GetGradeValue(centerOfMassLevel);
        // The offset moves from zero toward PerksBounds.CenterOfMass as the grade rises; at grade
        // 1 the full bound is added.
        refs.COM.centerOfMassOffset += Vector3.Lerp(Vector3.zero, PerksBounds.CenterOfMass, grade);
    }
    #endregion
}
