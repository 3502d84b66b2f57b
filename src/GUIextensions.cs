/*
 * Watches the screen size, waits for it to settle, then snaps the window width to the nearest
 * supported aspect ratio for the current orientation and records that ratio in static state.
 * Static flags expose the orientation and the chosen ratio. Two events tell listeners when the
 * orientation flips or the screen is rescaled, and the base text size is updated before either is
 * raised.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIextensions : MonoBehaviour
{
    private const bool AUTO_ROTATE_ENABLED = false;
    private const float SCREEN_CHECK_FREQ = 0.2f;

    public static event System.Action ScreenLandscapeSwap;
    public static event System.Action ScreenRescaled;

    public static bool IsLandscape = false;
    public static bool HasAutoAspectRatio = false;

    private int lastWidth = 0;
    private int lastHeight = 0;
    private int dragWidth = -1;
    private int dragHeight = -1;
    private bool isDragging = false;
    public enum AspectRatio
    {
        LAND_5_4,
        LAND_16_9,
        LAND_16_10,
        PORT_3_4,
        PORT_9_16
    };

    /// <summary>
    /// Ratios are rounded to two places, matching the rounding of the measured ratio in
    /// ScreenHasScaled.
    /// </summary>
    private Dictionary<AspectRatio, float> aspectRatioFloats = new Dictionary<AspectRatio, float>()
    {
        {AspectRatio.LAND_5_4, 1.25f},
        {AspectRatio.LAND_16_9, 1.78f},
        {AspectRatio.LAND_16_10, 1.6f},
        {AspectRatio.PORT_3_4, 0.75f},
        {AspectRatio.PORT_9_16, 0.56f},

    };

    public static Dictionary<AspectRatio, float> CamXOffsets = new Dictionary<AspectRatio, float>() {
      { AspectRatio.LAND_5_4,  -2.25f}, 
      { AspectRatio.LAND_16_9, -2.25f}, 
      { AspectRatio.LAND_16_10,-2.25f}, 
      { AspectRatio.PORT_3_4,  0.0f}, 
      { AspectRatio.PORT_9_16, 0.0f}, 
    };

    private AspectRatio[] LAND_RATIOS = {
        AspectRatio.LAND_5_4, 
        AspectRatio.LAND_16_9, 
        AspectRatio.LAND_16_10,
    };

    private AspectRatio[] PORT_RATIOS = {
        AspectRatio.PORT_3_4, 
        AspectRatio.PORT_9_16
    }; 

    private AspectRatio[] BOTH_RATIOS = {
        AspectRatio.LAND_5_4, 
        AspectRatio.LAND_16_9, 
        AspectRatio.LAND_16_10,
        AspectRatio.PORT_3_4, 
        AspectRatio.PORT_9_16
    };

    /// <summary>
    /// Holds this default until the first snap, which also sets HasAutoAspectRatio.
    /// </summary>
    public static AspectRatio CurrentAspectRatio = AspectRatio.PORT_9_16;

    // save the last few set resolutions so state can be managed
    private int[,] resSetHistory = {{0, 0}, {1, 1}, {2, 2}, {3, 3}};
    /// <summary>
    /// Next slot to overwrite in the four-entry ring; the seeds 0 to 3 all differ, so the ring
    /// cannot read as stable before four real sizes are written.
    /// </summary>
    private int resSetHistoryIndex = 0;

    void Awake()
    {
    }

    void Start()    
    {
    }

    private void ResizeCheck()
    {
      // The first poll that sees a new size records it and starts dragging; the resize runs only
      // once a later poll sees that same size again, so a live drag does not resize at every step.
      if (isDragging)
      {
        // android will get sized change events when the user hasn't released yet
        if (dragWidth == Screen.width && dragHeight == Screen.height) {
          // ok, they aren't changing anymore, time to do the resize
          isDragging = false;
          
          ScreenHasScaled(Screen.width, Screen.height);
        }
        else
        {
          dragWidth = Screen.width;
          dragHeight = Screen.height;
        }
      }
      else if (lastWidth != Screen.width || lastHeight != Screen.height)
      {
        if (!isDragging) {
          isDragging = true;
          dragWidth = Screen.width;
          dragHeight = Screen.height;
        }
      }
    }

    private void ScreenHasScaled(int newWidth, int newHeight)
    {
      // update the res set history so we can track the state of the screen
      resSetHistory[resSetHistoryIndex, 0] = newWidth;
      resSetHistory[resSetHistoryIndex, 1] = newHeight;
      resSetHistoryIndex = (resSetHistoryIndex == 3) ? 0 : resSetHistoryIndex + 1;

      // check whether the last few set resolutions all had this width/height
      bool isResolutionStable = true;
      for (int i = 0; i < resSetHistory.GetLength(0); i++)
      {
        if (resSetHistory[i,0] != newWidth || resSetHistory[i,1] != newHeight) {
          isResolutionStable = false;
          break;
        }
      }

      // When the same size reaches this method four times in a row, counting the entry just
      // written, the fourth call returns here without snapping.
      if (isResolutionStable)
      {
        return;
      }

      float currentAspectRatio = (float)newWidth/(float)newHeight;
      // Rounded to two places so it compares on the same scale as aspectRatioFloats.
      currentAspectRatio = Convert.ToSingle(Math.Round(currentAspectRatio, 2));

      AspectRatio closestAspectRatio = ClosestAspectRatio(currentAspectRatio);
      // Width is rebuilt from height: a 1000x1800 portrait window measures 0.56, matches
      // PORT_9_16, and becomes (int)(0.56 * 1800) = 1008 wide.
      newWidth = (int)(aspectRatioFloats[closestAspectRatio] * newHeight);

      HasAutoAspectRatio = true;
      CurrentAspectRatio = closestAspectRatio;

      // lastWidth keeps the snapped width, so later ResizeChecks compare against the size that was
      // set rather than the one reported.
      lastWidth = newWidth; 
      lastHeight = newHeight;

      Screen.SetResolution(newWidth, newHeight, false);

      if (newWidth > newHeight && !IsLandscape)
      {
        ChangeOrientation(true);
      }
      else if (IsLandscape && newWidth <= newHeight)
      {
        ChangeOrientation(false);
      }
      else
      {
        // With the orientation unchanged, only the text size and ScreenRescaled are refreshed
        // here; ChangeOrientation handles both itself.
        GUIUtil.UpdateBaseTextStyleSize();

        // tell any subbed callback functions the screen has been updated
        if (ScreenRescaled != null)
        {
          ScreenRescaled();
        }
      }
    }

    private AspectRatio ClosestAspectRatio(float wantedAspectRatio)
    {
      // The candidate list follows the orientation flag as it stands before this resize.
      AspectRatio[] ARs = IsLandscape ? LAND_RATIOS : PORT_RATIOS;

      AspectRatio Result = ARs[0]; // use the first 
      float minDifference = float.MaxValue;

      for (int i = 0; i < ARs.Length; i++)
      {
        // determine the delta between the wanted/current aspect
        // and all of the values
        float diff = Math.Abs(aspectRatioFloats[ARs[i]] - wantedAspectRatio);

        // Strict less-than keeps the earlier entry on a tie; 1.7 in landscape is 0.45, 0.08 and
        // 0.1 away from the three ratios, so LAND_16_9 wins.
        if (diff < minDifference)
        {
          minDifference = diff;
          Result = ARs[i];
        }
      }
      return Result;
    }

    public static void ChangeOrientation(bool EnableLandscape)
    {
      // Asking for the state already held does nothing, so the events fire only on a real change.
      if (EnableLandscape)
      {
        if (!IsLandscape)
        {
          IsLandscape = true;

          // The text size is updated first so listeners see the new size; the swap event fires
          // before the rescale event.
          GUIUtil.UpdateBaseTextStyleSize();

          // tell any subbed callback functions the screen has been updated
          if (ScreenLandscapeSwap != null)
          {
            ScreenLandscapeSwap();
          }

          if (ScreenRescaled != null)
          {
            ScreenRescaled();
          }
        }
      }
      else
      {
        if (IsLandscape)
        {
          IsLandscape = false;

          GUIUtil.UpdateBaseTextStyleSize();

          // The null checks matter, because raising an event with no subscribers throws a
          // NullReferenceException.
          if (ScreenLandscapeSwap != null)
          {
            ScreenLandscapeSwap();
          }

          if (ScreenRescaled != null)
          {
            ScreenRescaled();
          }
        }
      }
    }
}
