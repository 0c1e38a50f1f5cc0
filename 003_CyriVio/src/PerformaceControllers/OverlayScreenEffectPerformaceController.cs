/*
 * Turns the FlareLayer on the same GameObject off at the LOW quality level and on at every other
 * named level.
 */
using UnityEngine;
using VehiclePhysics;

namespace PerformaceControllers
{
    public class OverlayScreenEffectPerformaceController : PerformaceController
    {
        FlareLayer _flareLayer;
        /// <summary>
        /// Looked up on the first access and cached after that.
        /// </summary>
        public FlareLayer flareLayer
        {
            get
            {
                if (_flareLayer == null)
                {
                    _flareLayer = GetComponent<FlareLayer>();
                }
                return _flareLayer;
            }
        }

        protected override void SetupQualityLevel()
        {
            base.SetupQualityLevel();
            switch (qSettings)
            {
                case Settings.GFXSettings.Quality.AUTO:
                    flareLayer.enabled = true;
                    break;
                case Settings.GFXSettings.Quality.LOW:
                    flareLayer.enabled = false;
                    break;
                case Settings.GFXSettings.Quality.MID:
                    flareLayer.enabled = true;
                    break;
                case Settings.GFXSettings.Quality.HGIH:
                    flareLayer.enabled = true;
                    break;
                case Settings.GFXSettings.Quality.ULTRA:
                    flareLayer.enabled = true;
                    break;
                default:
                    break;
            }
        }
    }
}
