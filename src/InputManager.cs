/*
 * Gives other scripts one place to read driving input. VerticalInput checks the on-screen brake
 * button, then accelerate, then the arrow keys, then the raw Vertical axis. It returns 0 when no
 * vehicle properties exist or the active vehicle has no fuel. The first instance becomes Instance
 * and later ones destroy their game object.
 */
using UnityEngine;
using NWH.VehiclePhysics;

/// <summary>
/// Input manager reads and aggregates all input values. Other scripts read input from InputManager instead of Input directly.
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Singleton instance.
    /// </summary>
    public static InputManager Instance;
    [SerializeField] TouchButton brakeBtn;
    [SerializeField] TouchButton accelBtn;

    /// <summary>
    /// Call constructor on awake.
    /// </summary>
    void Awake()
    { 
        // The first Awake claims the singleton; any other instance destroys its whole game object.
        if(Instance == null)
        {
            Instance = this;
            return;
        }

        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
    }

    void Start ()
    {
    }

    public Vector2 CurrentInput
    {
        get
        {
            return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }
    }

    public float HorizontalInput
    {
        get
        {
            return Input.GetAxis("Horizontal");
        }
    }

    VehicleController vehicleController;
    public float VerticalInput
    {
        get
        {
            if (GameManager.Instance.CurrentVehicleProperties == null)
                return 0;

            // The controller is cached on first read and reused while it exists.
            if (vehicleController == null) 
            { 
                vehicleController = GameManager.Instance.CurrentVehicleProperties.ActiveVehicleController;
            }

            // An empty tank forces 0, so neither buttons nor keys can drive the vehicle.
            if (vehicleController.fuel.HasFuel)
            {
                // Buttons count only when both are assigned; brake is checked first, so holding
                // both gives -1.
                if(accelBtn!=null && brakeBtn != null)
                {
                    if (brakeBtn.CurrentState == ButtonState.Held || brakeBtn.CurrentState == ButtonState.PressedDown)
                        return -1;
                    if (accelBtn.CurrentState == ButtonState.Held || accelBtn.CurrentState == ButtonState.PressedDown)
                        return 1;
                }
                if (Input.GetKey(KeyCode.DownArrow))
                    return -1;
                if (Input.GetKey(KeyCode.UpArrow))
                    return 1;

                // GetAxisRaw is unsmoothed, unlike the GetAxis used by HorizontalInput.
                return Input.GetAxisRaw("Vertical");
            }
            else return 0;
        }
    }

    /// <summary>
    /// Always reads 0 and ignores writes.
    /// </summary>
    public float Handbrake
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

}
