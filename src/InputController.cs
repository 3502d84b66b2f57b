using System;
using UnityEngine;

 /// <summary>
 /// Toggles the on-screen keyboard and wraps device feedback
 /// such as vibration and the activity indicator.
 /// </summary>
 public static class InputController 
{
    /// <summary>
    /// Holds the one keyboard instance; null until InitKeyboard runs, which the other methods treat
    /// as no keyboard showing.
    /// </summary>
    private static TouchScreenKeyboard touchKeyboard;   

    public static void InitKeyboard()
    {
        // Use a native keyboard instead of a visible TextField
        TouchScreenKeyboard.hideInput = true;
        touchKeyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
        touchKeyboard.active = false;
    }

    public static void DisableKeyboard()
    {
        if (touchKeyboard != null)
        { 
            touchKeyboard.active = false;
        }
    }

    public static Boolean IsKeyboardShowing()
    {
        if (touchKeyboard != null)
        {
            // Either flag counts, because the platform can report the keyboard as visible before
            // active is set.
            return (touchKeyboard.active || TouchScreenKeyboard.visible);
        } 
        else 
        {
            return false;
        }
    }
   
    /// <summary>
    /// Easy way to vibrate the device.
    /// </summary>
    public static void Vibrate() 
    {
       Handheld.Vibrate();
    }

    /// <summary>
    /// Sets the activity indicator flag to true and auto dismisses
    /// after specified seconds
    /// Useful for waiting transition states and long load times/purchase flows
    /// </summary>
    /// <param name="seconds">Seconds.</param>
    public static void StartActivityIndicatorWithTimeout(int seconds = 5)
    {
        Handheld.StartActivityIndicator();
        // The indicator is stopped after the delay even if the flow it covered is still running,
        // so it never stays stuck on.
        ResourceManager.gameLogic.StartCoroutineWithDelay(StopActivityIndicator, seconds);
    }

    /// <summary>
    /// Stops the activity indicator manually.
    /// </summary>
    public static void StopActivityIndicator()
    {
        Handheld.StopActivityIndicator();
    }
}
