// Stand-in for UnityEngine.Application: a player (not the editor) that is playing, on Android.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }

        /// <summary>Where PlayerPrefs and saved files live; PERSISTENT_DATA_PATH overrides it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyriVio");
                }
                return dataPath;
            }
            set { dataPath = value; }
        }
    }
}
