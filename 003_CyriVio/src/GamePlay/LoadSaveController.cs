/*
 * Acts as a static gateway for reading and writing customisation values through
 * SourcePreff.Static, steered by currentProcess. With no process set, writes go to preferences and
 * the source target is null. LoadToFactory and SavePlayerToSource set a process that turns off
 * preference writes and names a SourcePreff. They then run the whole controller load or save with
 * an empty path and clear the process. The state is a shared static field that is cleared only
 * after that load or save returns, so these calls must not overlap.
 */
using UnityEngine;
using GamePlay;

namespace GamePlay
{
    public static class LoadSaveController
    {
        public class CurrentProcess
        {
            public bool writeToPreffs;
            public SourcePreff sourcePreffTarget;
        }

        /// <summary>
        /// Null outside LoadToFactory and SavePlayerToSource; every getter and setter below reads
        /// it.
        /// </summary>
        public static CurrentProcess currentProcess;

        public static void SetInt(string path,int value)
        {
            SourcePreff.Static.SetInt(path, value, writeToPreffs, sourcePreffTarget);
        }

        public static void SetFloat(string path, float value)
        {
            SourcePreff.Static.SetFloat(path, value, writeToPreffs, sourcePreffTarget);
        }

        public static void SetString(string path, string value)
        {
            SourcePreff.Static.SetString(path, value, writeToPreffs, sourcePreffTarget);
        }

        public static void SetBool(string path, bool value)
        {
            SourcePreff.Static.SetBool(path, value, writeToPreffs, sourcePreffTarget);
        }

        public static void SetPossesion(string path, bool value)
        {
            SourcePreff.Static.SetPossesion(path, value, writeToPreffs, sourcePreffTarget);
        }

        /// <summary>
        /// Reads never take writeToPreffs; they only pass the current source target.
        /// </summary>
        public static int GetInt(string path, int defaultValue)
        {
            return SourcePreff.Static.GetInt(path, defaultValue, sourcePreffTarget);
        }

        public static float GetFloat(string path, float defaultValue)
        {
            return SourcePreff.Static.GetFloat(path, defaultValue, sourcePreffTarget);
        }

        public static string GetString(string path, string defaultValue)
        {
            return SourcePreff.Static.GetString(path, defaultValue, sourcePreffTarget);
        }

        public static bool GetBool(string path, bool defaultValue)
        {
            return SourcePreff.Static.GetBool(path, defaultValue, sourcePreffTarget);
        }

        public static bool GetPossesion(string path, bool defaultValue)
        {
            return SourcePreff.Static.GetPossesion(path, defaultValue, sourcePreffTarget);
        }

        /// <summary>
        /// True whenever no process is active, so ordinary saves write to preferences.
        /// </summary>
        public static bool writeToPreffs
        {
            get
            {
                return currentProcess == null || currentProcess.writeToPreffs;
            }
        }

        public static SourcePreff sourcePreffTarget
        {
            get
            {
                return currentProcess==null? null: currentProcess.sourcePreffTarget;
            }
        }

        /// <summary>
        /// Clears any process first, so the player load uses the default target.
        /// </summary>
        public static void LoadPlayer()
        {
            currentProcess = null;
            DriveCustomizationRoot.playerCustomization.customizationController.Load(string.Empty);
        }

        public static void LoadRandom()
        {
            currentProcess = null;
            DriveCustomizationRoot.playerCustomization.currentCustomizableCar.LoadRandom();
        }



        public static void SavePlayer()
        {
            currentProcess = null;
            DriveCustomizationRoot.playerCustomization.customizationController.Save(string.Empty);
        }

        /// <summary>
        /// source may be null, in which case reads run with a null target and writes still skip
        /// preferences.
        /// </summary>
        public static void LoadToFactory(SourcePreff source = null)
        {
            currentProcess = new CurrentProcess();
           
            currentProcess.writeToPreffs = false;
            currentProcess.sourcePreffTarget = source;
            
            DriveCustomizationRoot.factory.customizationController.Load(string.Empty);

            currentProcess = null;
        }

        /// <summary>
        /// The caller receives a new SourcePreff filled by the player's save, with no preference
        /// writes.
        /// </summary>
        public static void SavePlayerToSource(out SourcePreff target)
        {
            target = new SourcePreff();
            currentProcess = new CurrentProcess();
            currentProcess.sourcePreffTarget = target;
            currentProcess.writeToPreffs = false;
            DriveCustomizationRoot.playerCustomization.customizationController.Save(string.Empty);
            currentProcess = null;
        }
    }
}
