/*
 * License plate controller that saves under fixed names rather than per-object ones: its prefs
 * name is the constant "CCC_LP", and SaveActual and LoadActual replace any path with "LP". It
 * registers with an EditItemRoot above it while enabled.
 */
using GamePlay.Customization.Containers;
using GamePlay.Customization.Controllers;
using GamePlay.Items;
using UnityEngine;

namespace GamePlay.Customization.Controllers
{
    [HierarchyWindowExtension.Icon( "Assets/Editor Extensions/Hierarchy Window Extensions/Icons/controler.psd", typeof(CCC_LicensePlate) )]
    public class CCC_LicensePlate : CCC_MonoPlayerItem<LicensePlate>
    {
        public override string controllerPreffName
        {
            get
            {
                return "CCC_LP";
            }
        }

        /// <summary>
        /// Whenever the GlobalAssets singleton exists, takes container from its licensePlates,
        /// overwriting any inspector value.
        /// </summary>
        void OnValidate()
        {
            if (SingletonBehaviour<GlobalAssets>.instance != null)
            {
                container = SingletonBehaviour<GlobalAssets>.instance.licensePlates;
            }
        }

        /// <summary>
        /// Every instance passes the same "LP" path to the base, whatever path it was given.
        /// </summary>
        protected override void SaveActual( string path )
        {
            base.SaveActual("LP");
        }


        protected override void LoadActual( string path )
        {
            base.LoadActual("LP");
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            var p = AiTransformUtilities.HasParent<EditItemRoot>( transform );

            if (p != null)
            {
                p.RegistrCCC_MPI(this);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            var p = AiTransformUtilities.HasParent<EditItemRoot>( transform );
            
            if (p != null)
            {
                p.UnRegistrCCC_MPI(this);
            }
        }

    }
}
