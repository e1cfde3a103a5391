/*
 * Turns PressDown and Release calls into a per-frame button state. Update compares the current
 * press with the previous frame's: a new press gives PressedDown, a continued one Held, a release
 * Released, and otherwise None. LateUpdate then stores the press for the next frame's comparison.
 */
using UnityEngine;


public enum ButtonState
{
    None,
    PressedDown,
    Held,
    Released
}

public class TouchButton : MonoBehaviour {

    bool pressedDown;
    bool pressedLastFrame;
    public ButtonState CurrentState;

	public void PressDown()
    {
        pressedDown = true;
    }

    public void Release()
    {
        pressedDown = false;
    }
    void Update () {
        if(pressedDown)
        {
            if (pressedLastFrame)
                CurrentState = ButtonState.Held;
            else CurrentState = ButtonState.PressedDown;
        }
        else
        {
            if (pressedLastFrame)
                CurrentState = ButtonState.Released;
            else CurrentState = ButtonState.None;
        }
	}

    void LateUpdate()
    {
        // Copied after every Update, so the next frame's Update compares against this frame's
        // press.
        pressedLastFrame = pressedDown;
    }
}
