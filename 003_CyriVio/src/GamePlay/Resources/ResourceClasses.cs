/*
 * Holds an integer value that can be saved in PlayerPrefs under path. Alongside it, running totals
 * of every increase and every decrease are saved under path plus "_ta" and "_ts". The value loads
 * lazily on first read when a path is set. Every write updates the totals, raises OnChanged only
 * on a real change, and saves when a path is set. Cash only forwards its constructors.
 */
using System;
using UnityEngine;
namespace GamePlay.Resources
{
    public class Resource
    {
        
    }
    [Serializable]
    public class IntResource:Resource
    {
        public int defaultValue;
        public string path;
        bool initialized = false;
        public Action OnChanged;

        int serializedValue = 0;

        public IntResource()
        {

        }

        /// <summary>
        /// No path is set here, so nothing is saved. The setter still counts the value as an
        /// increase; for example, IntResource(10) leaves totalAdditiveValue at 10.
        /// </summary>
        public IntResource(int value)
        {
            this.value = value;
        }

        public IntResource(int defaultValue, string preffsPath)
        {
            this.defaultValue = defaultValue;
            // initialized stays false after this, so the first read of value loads from
            // PlayerPrefs again.
            Load(path =  preffsPath);
        }

        public int totalAdditiveValue = 0;
        public int totalSubstractValue = 0;

        public virtual int value
        {
            get
            {
                if (!initialized && !string.IsNullOrEmpty(path))
                {
                    Load(path);
                    initialized = true;
                }
                // A negative stored value reads as 0. The clamp is only written to PlayerPrefs on
                // the next set.
                if(serializedValue < 0)
                {
                    serializedValue = 0;
                }
                return serializedValue;              
            }
            set
            {
                // For example, going from 5 to 2 adds 3 to totalSubstractValue; going from 2 to 7
                // adds 5 to totalAdditiveValue.
                if(value < serializedValue)
                {
                    totalSubstractValue += serializedValue - value;
                }
                if(value > serializedValue)
                {
                    totalAdditiveValue += value - serializedValue;
                }
                var previousValue = serializedValue;
                serializedValue = value;                
                if (previousValue != serializedValue&& OnChanged!=null)
                {
                    OnChanged();
                }
                if (!string.IsNullOrEmpty(path))
                {
                    Save(path);
                }
            }
        }

        public void ModifyValue(int delta)
        {
            value += delta;
        }
        public void SetValue(int val)
        {
            value = val;
        }
        public virtual void Load(string path)
        {
            serializedValue = PlayerPrefs.GetInt(path, defaultValue);
            // When nothing is saved yet, the additive total starts at defaultValue and the
            // subtractive total starts at 0.
            totalAdditiveValue = PlayerPrefs.GetInt(path + "_ta",defaultValue);
            totalSubstractValue = PlayerPrefs.GetInt(path + "_ts", 0);
        }
        public virtual void Save(string path)
        {
            PlayerPrefs.SetInt(path, serializedValue);
            PlayerPrefs.SetInt(path + "_ta", totalAdditiveValue);
            PlayerPrefs.SetInt(path + "_ts", totalSubstractValue);
            Debug.Log(totalSubstractValue + " " + totalAdditiveValue);
        }
    }
    [Serializable]
    public class Cash : IntResource
    {
        public Cash(int value) : base(value)
        {
        }

        public Cash(int defaultValue, string preffsPath) : base(defaultValue, preffsPath)
        {
        }
    }
}
