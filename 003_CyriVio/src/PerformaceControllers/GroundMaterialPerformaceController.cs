/*
 * Each time the base controller applies a quality level, sets the skid mark limits, spark count
 * and particle emission rate for the ground materials of the VPGroundMaterialManager on this
 * GameObject. A value of zero or less turns the matching object off.
 */
using UnityEngine;
using VehiclePhysics;

namespace PerformaceControllers
{ 
    public class GroundMaterialPerformaceController : PerformaceController
    {
        public SparkPatticleEmitter sparkPatticleEmitter;
        VPGroundMaterialManager _groundMaterialManager;

        /// <summary>
        /// Looked up on the first access and cached after that.
        /// </summary>
        public VPGroundMaterialManager groundMaterialManager
        {
            get
            {
                if (_groundMaterialManager == null)
                {
                    _groundMaterialManager = GetComponent<VPGroundMaterialManager>();
                }
                return _groundMaterialManager;
            }
        }
         
        protected override void SetupQualityLevel()
        {
            base.SetupQualityLevel();
            // The levels map to skids, sparks and particles: AUTO 20/15/30, LOW 0/0/0, MID
            // 10/5/15, HGIH 10/8/40, ULTRA 20/15/40.
            switch (qSettings)
            {
                case Settings.GFXSettings.Quality.AUTO:
                    SetupSkids(20);
                    SetupSparks(15);
                    SetupParticles(30);
                    break;
                case Settings.GFXSettings.Quality.LOW:
                    SetupSkids(0);
                    SetupSparks(0);
                    SetupParticles(0);
                    break;
                case Settings.GFXSettings.Quality.MID:
                    SetupSkids(10);
                    SetupSparks(5);
                    SetupParticles(15);
                    break;
                case Settings.GFXSettings.Quality.HGIH:
                    SetupSkids(10);
                    SetupSparks(8);
                    SetupParticles(40);
                    break;
                case Settings.GFXSettings.Quality.ULTRA:
                    SetupSkids(20);
                    SetupSparks(15);
                    SetupParticles(40);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Null materials and materials without a marks renderer are skipped. The limits are
        /// written even when the renderer is about to be disabled.
        /// </summary>
        void SetupSkids(int maxMarks, float minDistance = 0.5f)
        {
            foreach (var item in groundMaterialManager.groundMaterials)
            {
                if (item != null && item.marksRenderer != null)
                {
                    var renderer = item.marksRenderer;

                    renderer.maxMarks = maxMarks;
                    renderer.minDistance = minDistance;

                    if (maxMarks <= 0)
                    {
                        renderer.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (!renderer.gameObject.activeSelf)
                        {
                            renderer.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same skip rules as SetupSkids. The rate is stored before a rate of zero or less
        /// turns the emitter object off.
        /// </summary>
        void SetupParticles(int rate)
        {
            foreach (var item in groundMaterialManager.groundMaterials)
            {
                if (item != null && item.particleEmitter != null)
                {
                    var emitter = item.particleEmitter;
                    emitter.emissionRate = rate;

                    if (rate <= 0)
                    {
                        emitter.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (!emitter.gameObject.activeSelf)
                        {
                            emitter.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a count of zero or less, particlesCount is left unchanged and only the emitter
        /// object is turned off.
        /// </summary>
        void SetupSparks(int count)
        {
            if (count > 0)
            {
                sparkPatticleEmitter.particlesCount = count;
                if (!sparkPatticleEmitter.gameObject.activeSelf)
                {
                    sparkPatticleEmitter.gameObject.SetActive(true);
                }
            }
            else
            {
                sparkPatticleEmitter.gameObject.SetActive(false);
            }
        }
    }
}
