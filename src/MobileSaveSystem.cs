/*
 * Stores game state as timestamped XML snapshots of EncryptPrefs and restores the most suitable
 * one, doing the disk work on background threads. Save builds the snapshot on the calling thread,
 * then hands it to one thread that writes a new pc-prefixed file and, unless the game is closing,
 * another that prunes old snapshots and recovery copies. Load starts a thread that asks
 * findLatestFile for a candidate, checks its hash, retries with the next file on failure, and
 * queues GameData.LoadData onto the main thread. The GameData flags tie the halves together:
 * loadSucceeded gates saving and pruning, and isLoading blocks saving until a load attempt ends.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Threading;

public static class MobileSaveSystem
{
    //Overwrite our save file
    /// <summary>
    ///    Our Save function to convert our file into a XML format
    /// </summary>
    public static void Save(string path, bool isClosing = false)
    {
        // Until a load has succeeded no snapshot is written, so a state that was never loaded
        // cannot become the newest file that findLatestFile would pick.
        if (!GameData.loadSucceeded) return;
        
        if (!GameData.isLoading)
        {
            GameData.lastSaveTime = UnbiasedTime.Instance.UtcNow();
            // The prefs snapshot is taken here on the calling thread; the worker thread only
            // serializes it.
            var encprefs = new EncryptPrefs(true);

            var savePrefsThread = new Thread(() => saveToDisk(isClosing, encprefs, path));
            savePrefsThread.Start();

            if (!isClosing)
            {
                var purgeSavesThread = new Thread(() => purgeOldSaves());
                purgeSavesThread.Start();
            }
        }
    }

    private static void saveToDisk(bool isClosing, EncryptPrefs encyptPrefs, string path)
    {
        try
        {
            // File times are 100-nanosecond ticks, so names grow with each save; FileMode.Create
            // replaces a file if two saves land on the same tick.
            var filename = DateTime.UtcNow.ToFileTimeUtc().ToString();
            var SaveLocation = Path.Combine(path, "pc" + filename + ".xml");

            var serializer = new XmlSerializer(typeof(EncryptPrefs));
            using (var stream = new FileStream(SaveLocation, FileMode.Create))
            {
                serializer.Serialize(stream, encyptPrefs);
            }
        }
        catch (Exception e)
        {
            AppEventsLogger.LogError("EPref-Save: " + e.Message);
        }
    }

    /// <summary>
    /// Remove backups outside of 5 most recent
    /// </summary>
    private static void purgeOldSaves()
    {
        if (!GameData.loadSucceeded) return;
        
        DirectoryInfo dir = new DirectoryInfo(GameData.StoragePath);
        // This pattern matches every file starting with pc, not only the .xml snapshots that
        // findLatestFile reads.
        FileInfo[] info = dir.GetFiles("pc*");
        List<string> filesToDelete = new List<string>();

        // Pruning starts only at ten files and then keeps five: with 12 past-dated files sorted
        // newest first, indexes 5 to 11 are queued and 0 to 4 stay.
        if (info.Length >= 10)
        {
            //Sort our files by most recent
            System.Array.Sort(info, (f1, f2) => f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc));
            
            //Reset recent file activity
            int filesToIgnore = 0;

            //Check for recent file activity (Such as a crash/switch to another save) store it for a backup
            if (info[0].LastWriteTimeUtc > DateTime.UtcNow)
            {
                //Take latest file as it could very well be a most current
                var storagePath = Path.Combine(GameData.StoragePath, "recoveryt-" + DateTime.UtcNow.ToFileTimeUtc().ToString() + ".xml");
                // When the newest file is dated after the current clock, it is copied to a
                // recovery file before every future-dated file is queued for deletion below.
                File.Copy(info[0].FullName, storagePath);

                foreach (var fi in info)
                {
                    if (fi.LastWriteTimeUtc > DateTime.UtcNow)
                    {
                        filesToDelete.Add(fi.FullName);
                        // filesToIgnore shifts the keep window past the future-dated files: with
                        // 12 files of which indexes 0 and 1 are future-dated, both go, the loop
                        // starts at 7, and indexes 2 to 6 remain.
                        filesToIgnore++;
                    }
                }
            }

            //Delete from Queue the older files
            for (int i = 5 + filesToIgnore; i < info.Length; i++)
            {
                filesToDelete.Add(info[i].FullName);
            }

            //Purge recoveries
            FileInfo[] recoveries = dir.GetFiles("recovery*.xml");
            // Recovery copies, including those named recoveryt-, are pruned the same way, ten or
            // more keeping the five newest, but only when the snapshot count also reached ten.
            if (recoveries.Length >= 10)
            {
                //Sort our files by most recent
                System.Array.Sort(recoveries, (f1, f2) => f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc));
                
                for (int i = 5; i < recoveries.Length; i++)
                {
                    filesToDelete.Add(recoveries[i].FullName);
                }
            }

            if (filesToDelete.Count > 0)
            {
                var deleteSaveThread = new Thread(new ThreadStart(() => backgroundDelete(filesToDelete)));
                deleteSaveThread.Start();
            }
        }
    }

    /// <summary>
    /// Process deleting in background
    /// </summary>
    /// <param name="files"></param>
    private static void backgroundDelete(List<string> files)
    {
        foreach (var fileToDelete in files)
        {
            File.Delete(fileToDelete);
        }
    }

    /// <summary>
    ///  Our Load function to convert our stream into an EncryptedPlayerPrefs class structure
    /// </summary>
    public static void Load()
    {
        // Load returns at once; the loaded data reaches GameData later through the main-thread
        // dispatcher.
        var loadPrefsThread = new Thread(() => loadFromDisk());
        loadPrefsThread.Start();
    }

    /// <summary>
    /// Load from disk and search out our latest save
    /// </summary>
    private static void loadFromDisk(bool hasLoadingFailed = false, List<string> filesAttempted = null)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(EncryptPrefs));
        EncryptPrefs encPrefs = null;
        // filesAttempted is shared by every recursive retry and passed to findLatestFile as a
        // blacklist, so each retry picks the next-best file.
        if (filesAttempted == null)
        {
            filesAttempted = new List<string>();
        }

        try
        {
            var saveFile = findLatestFile(filesAttempted);

            if (saveFile != null)
            {
                // The file is recorded before it is read, so a file that fails to parse or verify
                // is skipped on the next attempt.
                filesAttempted.Add(saveFile);

                if (File.Exists(saveFile))
                {
                    using (FileStream fs = new FileStream(saveFile, FileMode.Open))
                    {
                        encPrefs = serializer.Deserialize(fs) as EncryptPrefs;
                    }

                    if (!EncryptPrefs.checkHash(encPrefs))
                    {
                        encPrefs = null;
                        AppEventsLogger.LogHashFailure("EncryptPrefs");
                        // A hash failure retries without setting hasLoadingFailed, so bad hashes
                        // step through every file until findLatestFile returns null.
                        loadFromDisk(hasLoadingFailed, filesAttempted);
                        return;
                    }

                    if (encPrefs.SaveVersion != "2.20")
                    {
                        encPrefs.updateRequired = false; //Don't check for updates for prefs saved to disk
                        EncryptPrefs.TutorialMigrations(encPrefs);
                    }

                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        // GameData.LoadData runs on the main thread, so it may run after the
                        // finally below has already cleared isLoading.
                        GameData.LoadData(encPrefs, false);
                    });
                }
                else
                {
                    loadFromDisk(hasLoadingFailed, filesAttempted);
                }
            }
            else
            {
                // A null from findLatestFile, whether no file exists, all were tried, or the
                // in-memory state was preferred, is treated as a finished load.
                GameData.loadSucceeded = true;
                SaveSystem.LoadCompleted();
            }
        }
        catch (Exception e)
        {
            AppEventsLogger.LogError("EPref-Exp: " + e.Message);

            // A thrown exception gets one retry: the first sets hasLoadingFailed and tries the
            // next file, a second shows the error popup instead of retrying.
            if (!hasLoadingFailed)
            {
                hasLoadingFailed = true;
                loadFromDisk(hasLoadingFailed, filesAttempted);
            }
            else
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Failure", "Save File Error:\n0x808229", true), false);
                });
            }
        }
        finally
        {
            // This runs in every nested call, so isLoading is cleared as each retry returns.
            GameData.isLoading = false;
        }
    }

    /// <summary>
    /// Find the latests file, exclude any that were attempted
    /// </summary>
    private static string findLatestFile(List<string> blackList)
    {
        DirectoryInfo dir = new DirectoryInfo(GameData.StoragePath);
        FileInfo[] info = dir.GetFiles("pc*.xml");

        if (info.Length == 0)
        {
            return null;
        }

        //Sort our files by most recent
        System.Array.Sort(info, (f1, f2) => f2.LastWriteTimeUtc.CompareTo(f1.LastWriteTimeUtc));

        //Check for recent file activity (Such as a crash/switch to another save)
        if (info[0].LastWriteTimeUtc > DateTime.UtcNow)
        {
            //Found a recent file activity
            string closestSaveToNow = null;
            // The clock appears to have moved back when the newest file is future-dated; this pass
            // finds the newest untried file dated before now.
            foreach (var fi in info)
            {
                if (DateTime.UtcNow > fi.LastWriteTimeUtc && !blackList.Contains(fi.FullName))
                {
                    closestSaveToNow = fi.FullName;
                    break;
                }
            }

            if (closestSaveToNow != null)
            {
                //Grab latest save, use logic to determine our best save
                string latestSaveFromNow = null;
                // This pass takes the newest untried file whatever its date, which differs from
                // closestSaveToNow only when it is future-dated.
                foreach (var fi in info)
                {
                    if (!blackList.Contains(fi.FullName))
                    {
                        latestSaveFromNow = fi.FullName;
                        break;
                    }
                }

                if (closestSaveToNow != latestSaveFromNow && latestSaveFromNow != null)
                {
                    try
                    {
                        //Grab closest save to now and check iaps
                        XmlSerializer serializer = new XmlSerializer(typeof(EncryptPrefs));
                        EncryptPrefs fromNowEncPrefs = null;
                        EncryptPrefs closestEncPrefs = null;

                        // These two reads skip the hash check; only the file returned is verified
                        // by loadFromDisk.
                        using (FileStream fsNow = new FileStream(latestSaveFromNow, FileMode.Open))
                        {
                            fromNowEncPrefs = serializer.Deserialize(fsNow) as EncryptPrefs;
                        }

                        using (FileStream fsClosest = new FileStream(closestSaveToNow, FileMode.Open))
                        {
                            closestEncPrefs = serializer.Deserialize(fsClosest) as EncryptPrefs;
                        }

                        // If either file deserializes to null, or the reads throw, control falls
                        // through to the standard pick below, which returns latestSaveFromNow.
                        if (fromNowEncPrefs != null && closestEncPrefs != null)
                        {
                            // Returning null keeps the running state when it holds more purchases
                            // than both files.
                            if (GameData.iAPsPurchased > fromNowEncPrefs.iAPsPurchased && GameData.iAPsPurchased > closestEncPrefs.iAPsPurchased)
                            {
                                // Current device has purchased more IAP's than all save files
                                // use current prefs as closest match
                                return null;
                            }

                            // Ties go to the past-dated file: 4 purchases against 3 picks the
                            // future-dated save, 3 against 3 picks closestSaveToNow.
                            if (fromNowEncPrefs.iAPsPurchased > closestEncPrefs.iAPsPurchased)
                            {
                                // Save from now has more purchases
                                return latestSaveFromNow;
                            }

                            //Standard system clock save
                            return closestSaveToNow;
                        }
                    }
                    catch (Exception)
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Failure", "Save File Error:\n0x808221", true), false);
                        });
                    }
                }
            }
        }

        //Standard system clock save
        foreach (var fi in info)
        {
            if (!blackList.Contains(fi.FullName))
            {
                return fi.FullName;
            }
        }

        // Reached only when every snapshot has been tried; the message depends on whether the
        // newest file is future-dated.
        if (info[0].LastWriteTimeUtc > DateTime.UtcNow && !GameData.loadSucceeded)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Time Traveler!", "Unfortunately your save\ndata did not travel back\nin time with you.", false), false);
            });
        }
        else if (!GameData.loadSucceeded) //Only show popup once
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                ResourceManager.PopupViewController.ShowPopup(new SimplePopup("Failure", "Save File Error:\n0x808222", true), false);
            });
        }

        return null;
    }

    public static void ResetGame()
    {
        // Deletes the pc*.xml snapshots in the persistent data folder on the calling thread,
        // leaving recovery copies in place.
        DirectoryInfo dir = new DirectoryInfo(UnityEngine.Application.persistentDataPath);

        FileInfo[] info = dir.GetFiles("pc*.xml");
        if (info.Length >= 1)
        {
            foreach (FileInfo fi in info)
            {
                File.Delete(fi.FullName);
            }
        }
    }
}
