using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's save entry point. Saving and loading go to MobileSaveSystem; LoadCompleted tells
/// the listeners on the main thread that a load has finished.
/// </summary>
public static class SaveSystem
{
    public static event Action LoadCompletedEvent;

    /// <summary>
    /// Makes sure the save folder exists before the first load or save.
    /// </summary>
    public static void Init()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    public static void Load()
    {
        MobileSaveSystem.Load();
    }

    public static void Save(string path, bool isClosing = false)
    {
        MobileSaveSystem.Save(path, isClosing);
    }

    public static void ResetGame()
    {
        MobileSaveSystem.ResetGame();
    }

    /// <summary>
    /// May be called from the loading thread; the event is always raised on the main thread.
    /// </summary>
    public static void LoadCompleted()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            if (LoadCompletedEvent != null)
            {
                LoadCompletedEvent();
            }
        });
    }
}
