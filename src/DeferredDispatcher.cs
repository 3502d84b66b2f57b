/*
 * Holds scheduled actions and, once SetActive has been called, hands them one per timer tick to
 * UnityMainThreadDispatcher in the order scheduled; the tick that finds the list empty stops the
 * timer, and a later Schedule starts it again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//ANCHOR DeferredDispatcher

public static class DeferredDispatcher
{
    private static bool hasSceneLoaded;
    private const string timerName = "DeferredDispatcher";
    private static List<Action> actionsToProcess = new List<Action>();

    static DeferredDispatcher()
    {
        TimerController.AddTimer(timerName, 500); 
        TimerController.SubscribeToTimer(timerName, CheckActionsForProcessing);
    }
    
    public static void Schedule(Action actionToSchedule)
    {
        actionsToProcess.Add(actionToSchedule);
        CheckActionsForTimer();
    }
    
    public static void SetActive()
    {
        hasSceneLoaded = true;
        CheckActionsForTimer();
    }

    private static void CheckActionsForTimer()
    {
        // Actions scheduled before SetActive wait in the list without starting the timer.
        if (hasSceneLoaded && actionsToProcess.Count > 0) 
        {
            TimerController.Start(timerName);
        }
    }

    private static void CheckActionsForProcessing()
    {
        if (actionsToProcess.Count > 0) {
            try {
                UnityMainThreadDispatcher.Instance().Enqueue(actionsToProcess[0]);
                actionsToProcess.RemoveAt(0);
            } 
            catch {
                // An action whose hand-off throws is dropped anyway, so one failure cannot block
                // the ones behind it.
                actionsToProcess.RemoveAt(0);
            }
        }
        else {
            TimerController.Stop(timerName);
        }
    }
}
