/*
 * Models a time-shift charge as a fraction from 0 to 1. While activated it drains at a rate set by
 * maxTimeInSec; otherwise it refills over totalTimeForRespanInSec of unscaled time. Update chooses
 * drain or refill each tick and saves every few seconds. Load restores the fraction and the cap
 * and adds refill for the time passed since the last save. The uniformValue setter raises change
 * events, switches the effect off when the charge reaches zero, and schedules or cancels a local
 * notification through the notification manager singleton as the charge rises or falls. The
 * activation flag is mirrored into TimeController.timeShiftValue.
 */
namespace GamePlay.Resources
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Зфторита на время - ресурс. 
    /// Не линрейный. 
    /// Когда заряд истощается и активирован - начинает потреблятся.
    /// Когда вклчено через глаз - начинает наращиватся.
    /// </summary>
    [Serializable]
    public class TimeShift : Resource
    {
        /// <summary>
        /// A full charge gives 5 seconds of effect by default.
        /// </summary>
        public const int defaultMaxTimeInSec = 5;

        private bool initialized = false;

        public const float savingIntervalInSeconds = 5;
        /// <summary>
        /// An empty charge refills in 18000 s, which is five hours.
        /// </summary>
        public const float totalTimeForRespanInSec = 18000;

        /// <summary>
        /// Stored fraction; it can sit outside 0..1 until the getter clamps it.
        /// </summary>
        private float serializedValue = 0;

        public string path;

        public Action OnTimeChanged;
        public Action OnChanged;
        public Action OnEmpty;
        public Action OnEmptyOrOnUnsuccesfulTry;
        public Action OnLow;
        public Action<bool> onActivationChagne;
        #region Serialized properties
        
        /// <summary>
        /// Cap in seconds, persisted under path + "_time".
        /// </summary>
        private int serializedMaxTimeInSec;
        #endregion

        private float _timePassed;

        /// <summary>
        /// Writes the default back, saves and notifies even when the cap already equals it.
        /// </summary>
        public void ResetMaxTimeInSecToDefault()
        {
            serializedMaxTimeInSec = defaultMaxTimeInSec;
            SaveMaxTime(path);
            if (OnTimeChanged != null)
                OnTimeChanged();
        }

        public int maxTimeInSec { get {
                return serializedMaxTimeInSec;
            }
            // Saves and notifies only on an actual change.
            set {
                if (serializedMaxTimeInSec != value)
                {
                     serializedMaxTimeInSec = value;
                    SaveMaxTime(path);
                    if (OnTimeChanged != null)
                        OnTimeChanged();
                }
            }
        }

        /// <summary>
        /// Only raises the cap: with a cap of 5, SetMaxTime(3) does nothing and SetMaxTime(8) sets
        /// 8.
        /// </summary>
        public void SetMaxTime(int maxTimeInSec)
        {
            if (maxTimeInSec > this.maxTimeInSec) 
                this.maxTimeInSec = maxTimeInSec;
        }

        /// <summary>
        /// E.g. 0.4 of charge with a cap of 5 gives 2 seconds.
        /// </summary>
        public float timeLeftInSec { get { return uniformValue * maxTimeInSec; } }

        /// <summary>
        /// E.g. 0.4 of charge leaves 0.6 × 18000 = 10800 seconds to a full refill.
        /// </summary>
        public float timeToRespanInSec { get { return (1 - uniformValue) * totalTimeForRespanInSec; } }

        public TimeShift()
        {
        }

        public TimeShift(float value)
        {
            uniformValue = value;
        }
        public TimeShift(string preffsPath)
        {
            // The assignment inside the argument stores the path before Load uses it.
            Load(path = preffsPath);
        }

        /// <summary>
        /// Значения нормируются в одномерный массив от 0 до 1.
        /// </summary>
        public virtual float uniformValue
        {
            get {
                if (!initialized && !string.IsNullOrEmpty(path))
                {
                    Load(path);

                    
                    initialized = true;
                }
                // Each read clamps the stored fraction into 0..1 and writes the clamped value
                // back.
                if (serializedValue < 0)
                {
                    serializedValue = 0;
                }
                else
                    if (serializedValue > 1)
                {
                        serializedValue = 1;
                }
                return serializedValue;
            }
            set {
                // Compares against the raw stored value. A drop cancels the pending notification;
                // a rise schedules one for the remaining refill time, which is computed from the
                // value before this assignment.
                if (serializedValue > value) { 
                    IndependetSingletonBehaviour<PushWooshManager>.instance.CancelTimeshiftNotification();
                } else
                    if (serializedValue < value && (int)timeToRespanInSec > 0) 
                {
                    IndependetSingletonBehaviour<PushWooshManager>.instance.CreateLocalNotificationForTimeshift((int)timeToRespanInSec);
                }


                if (serializedValue != value)
                {
                    
                    serializedValue = value;
                    if (OnChanged != null)
                        OnChanged();
                    // An empty charge fires OnEmptyOrOnUnsuccesfulTry and switches the effect off.
                    if (serializedValue <= 0)
                    {
                        if (OnEmptyOrOnUnsuccesfulTry != null)
                            OnEmptyOrOnUnsuccesfulTry();
                        
                        TurnOff();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the field directly, without the getter's clamp or lazy load.
        /// </summary>
        public bool isLow { get { return serializedValue < 0.5f; } }

        /// <summary>
        /// Включить или выключить режим замедления.
        /// </summary>
        public bool TimeShiftIsActivated
        {
            get { return _timeShiftIsActivated; }
            // Pushes the flag to TimeController and raises onActivationChagne even when the value
            // is unchanged.
            set {
                _timeShiftIsActivated = value;
                TimeController.timeShiftValue = value;

                if (onActivationChagne != null)
                    onActivationChagne(_timeShiftIsActivated);
            }
        }

        private bool _timeShiftIsActivated = false;
        

        /// <summary>
        /// Устанавливает значение при котором ресурс полный.
        /// </summary>
        public void SetMaxTimeShift()
        {
            // Besides filling the charge, it cancels the notification and reports a completed
            // video to SocialManager.
            uniformValue = 1;
            IndependetSingletonBehaviour<PushWooshManager>.instance.CancelTimeshiftNotification();
            SocialManager.CompleteWatchTimeshiftVideo();
        }

        /// <summary>
        /// Устанавливает значение при котором ресурс иссяк.
        /// </summary>
        public void SetMinTimeShift()
        {
            uniformValue = 0;
        }

        /// <summary>
        /// Переключает активацию эффекта.
        /// </summary>
        public void Switch()
        {
            TimeShiftIsActivated = !TimeShiftIsActivated;
        }

        /// <summary>
        /// Активирует эффект.
        /// </summary>
        public void TurnOn()
        {
            // Activation is refused outside play mode.
            if (Application.isPlaying == false)
            {
                Debug.LogError("application is playing == false");
                return;
            }
            TimeShiftIsActivated = true;
        }

        public void TurnOff()
        {
            TimeShiftIsActivated = false;
        }

        /// <summary>
        /// Уменьшает ресурс, если активировано со скоростью по умолчанию.
        /// </summary>
        public void ConsumeTimeShift() { ConsumeTimeShift(Time.deltaTime / 3f); }

        /// <summary>
        ///  Уменьшает ресурс, если активировано со определённой скоростью.
        /// </summary>
        /// <param name="deltaTime"></param>
        public void ConsumeTimeShift(float deltaTime)
        {
            // With the default overload the drain is deltaTime / 3 / maxTimeInSec per frame, so a
            // full charge with a cap of 5 lasts 15 seconds of scaled time.
            uniformValue -= deltaTime / maxTimeInSec;
        }
        /// <summary>
        /// Uses unscaled time so that slow motion does not slow the refill.
        /// </summary>
        public void RespanTimeShift() { RespanTimeShift(Time.unscaledDeltaTime); }
        public void RespanTimeShift(float deltaTime)
        {

            // E.g. one second of refill adds 1 / 18000 of the charge.
            ModifyTime(deltaTime / totalTimeForRespanInSec);
        }

        public void ModifyTime(float diff)
        {
            uniformValue += diff;
        }

        public void SetTime(float val)
        {
            uniformValue = val;
        }


        public void Load(string path)
        {
            // Missing keys give a full charge and a cap of defaultMaxTimeInSec.
            serializedValue = PlayerPrefs.GetFloat(path, 1);
            // Assigned through the property, so a differing stored cap is saved again and
            // OnTimeChanged fires.
            maxTimeInSec = PlayerPrefs.GetInt(path + "_time", defaultMaxTimeInSec);
            var lastTime = AiUtilities.Preffs.GetTime("LOL", DateTime.Now);

            var now = DateTime.Now;

            // how many time does it take o reload.
            var timeSpan = now.Subtract(lastTime).TotalSeconds;

            // Time since the last save becomes refill: 3600 s away adds 0.2.
            var percents = (float)(timeSpan / totalTimeForRespanInSec);

            serializedValue += percents;

        }

        /// <summary>
        /// Writes the fraction, the current time as the last-save moment and the cap.
        /// </summary>
        public void Save(string path)
        {
            if (!initialized)
                Load(path);
            PlayerPrefs.SetFloat(path, serializedValue);
            AiUtilities.Preffs.SetTime("LOL", DateTime.Now);
            SaveMaxTime(path);
        }

        public void SaveMaxTime(string path)
        {
            PlayerPrefs.SetInt(path + "_time", maxTimeInSec);
        }

        public void Update()
        {
            if (TimeShiftIsActivated)
                ConsumeTimeShift();
            else
                RespanTimeShift();
            // Saves once more than 5 s of unscaled time has gathered since the last save.
            if (lastSavingTime > savingIntervalInSeconds)
            {
                lastSavingTime = 0;
                Save(path);
            }
            lastSavingTime += Time.unscaledDeltaTime;
        }

        private float lastSavingTime = 0;

    }

}
