/*
 * Base class for components that adapt to the graphics quality level. Awake applies the current
 * level. While the component is enabled, quality-change events reapply the level only when it
 * differs from the level last recorded in qSettings. Overrides must call the base method so
 * qSettings is recorded. A change made while the component is disabled is not applied on re-enable
 * until the next event arrives.
 */
using UnityEngine;
using VehiclePhysics;

namespace PerformaceControllers
{ 
    public class PerformaceController : MonoBehaviour
    {
        protected Settings.GFXSettings.Quality qSettings;

        protected virtual void Awake()
        {
            SetupQualityLevel();         
        }

        void OnEnable()
        {
            Settings.GFXSettings.onQualityChanged += OnChangedQualitySettings;
        }

        void OnDisable()
        {
            Settings.GFXSettings.onQualityChanged -= OnChangedQualitySettings;
        }

        void OnChangedQualitySettings()
        {
            if (qSettings != Settings.GFXSettings.quality)
            {
                SetupQualityLevel();
            }
        }

        protected virtual void SetupQualityLevel()
        {
            qSettings = Settings.GFXSettings.quality;
        }
    }
}
