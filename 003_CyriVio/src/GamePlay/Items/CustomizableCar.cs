/*
 * Builds a stand-alone copy of the customized car. The root is either a clone of the arcade or
 * simulation vehicle-controller prefab, chosen by ride mode, or an empty object. The body and the
 * four wheels from the suspension geometry are then rebuilt into it recursively, copying
 * transforms, meshes, rear lights and, for physics, colliders. During that recursion
 * InstantiateObjects collects nodes named "PE" and "PW" into lists that InstantiatePoorCar
 * recreates at its start, so those lists must exist before any InstantiateObjects call. For a
 * physics copy, the wheel copies are then bound to the controller's axle wheels, and the gearbox
 * and input mode follow the steering settings.
 */
using GamePlay;
using System.Collections.Generic;
using UnityEngine;
using System;
using VehiclePhysics;
using VehiclePhysics.InternalTypes;

namespace GamePlay.Items
{
	[ExecuteInEditMode]
	public class CustomizableCar : MonoPlayerItem
	{
		/// <summary>
		/// Returned by the orderInMenu override in place of the base value of 0.
		/// </summary>
		public int customedOrderInMenu;

		/// <summary>
		/// Passed to EngineCalculator for hoursePower and copied into the engine's peakRpmTorque of
		/// every physics copy.
		/// </summary>
		public int peekRpmTorque = 400;

		public override int orderInMenu
		{
			get
			{
				return customedOrderInMenu;
			}
		}

		public int hoursePower
		{
			get
			{
				return EngineCalculator.instance.hoursePower(peekRpmTorque);
			}
		}

		/// <summary>
		/// Filled with copies of nodes named "PW"; InstantiateObjects needs it non-null, which
		/// InstantiatePoorCar ensures by recreating it first.
		/// </summary>
		List<Transform> transforms_PW;

		/// <summary>
		/// Source hierarchy for every copy: the body transform and the four wheel controllers are
		/// read from here.
		/// </summary>
		[HideInInspector]
		public CC_SusspensionGeometry susspensionGeometry;
		/// <summary>
		/// Prefab cloned for physics copies in every ride mode except ARCADE.
		/// </summary>
		public VPVehicleController vehicleController;
		/// <summary>
		/// Prefab cloned for physics copies when the ride mode is ARCADE.
		/// </summary>
		public VPVehicleController vehicleControllerArcade;
		/// <summary>
		/// Cloned whole and attached under the copy's root, outside the body.
		/// </summary>
		public GameObject shadowGroup;

		EditItemRoot _editItemRoot;
		public EditItemRoot editItemRoot
		{
			get
			{
				// Looked up once and cached; a missing component leaves it null, so GetComponent
				// is retried on the next read.
				return _editItemRoot = _editItemRoot ?? GetComponent<EditItemRoot>();
			}
		}

		/// <summary>
		/// Static, so shared by all cars; each InstantiatePoorCar call replaces it, and the list is
		/// handed to that copy's CarTransforms.
		/// </summary>
		static List<Transform> exhaustParticleEmmiters;

		public GameObject InstantiatePoorCar(bool setupPhysics, bool ghost)
		{
			exhaustParticleEmmiters = new List<Transform>();
			transforms_PW = new List<Transform>();
			Transform poorCar;
			if (setupPhysics) {
				if (RideModeManager.rideMode == RideMode.ARCADE)
					poorCar = Instantiate (vehicleControllerArcade.gameObject).transform;
				else
					poorCar = Instantiate (vehicleController.gameObject).transform;
			} else {
				// Graphics-only copy: a bare root with no controller or physics components.
				poorCar = new GameObject ().transform;
			}

			CarTransforms carTransforms = poorCar.gameObject.AddComponent<CarTransforms> ();

			poorCar.name = "Car_" + (setupPhysics ? "psyhics" : "gfx") + (ghost ? "_ghost" : string.Empty);

			// The root stays inactive through the rest of this method and is returned inactive.
			poorCar.gameObject.SetActive (false);

			// While the body is copied, each "PE" node is added to exhaustParticleEmmiters.
			carTransforms.body = InstantiatePoorBody (poorCar.transform, setupPhysics, ghost).transform;

			// Emitters are moved directly under the body copy, whatever depth they were copied at.
			foreach (Transform emmiter in exhaustParticleEmmiters) {
				emmiter.transform.parent = carTransforms.body;
			}

			carTransforms.exhaustParticleEmmiter = exhaustParticleEmmiters;

			GameObject shadowsGroup = Instantiate (shadowGroup);
			shadowsGroup.transform.parent = poorCar.transform;

			// Wheels are copied as children of the root rather than of the body.
			carTransforms.w_fl = InstantiateObjects (susspensionGeometry.wheelController_frontLeft.transform, setupPhysics, ghost, poorCar).transform;
			carTransforms.w_fr = InstantiateObjects (susspensionGeometry.wheelController_frontRight.transform, setupPhysics, ghost, poorCar).transform;
			carTransforms.w_rl = InstantiateObjects (susspensionGeometry.wheelController_rearLeft.transform, setupPhysics, ghost, poorCar).transform;
			carTransforms.w_rr = InstantiateObjects (susspensionGeometry.wheelController_rearRight.transform, setupPhysics, ghost, poorCar).transform;

			if (setupPhysics) {

				// configure vehiclePhysics1

				var v = poorCar.GetComponent<VPVehicleController> ();
				v.engine.peakRpmTorque = peekRpmTorque;
				// Axle 0 is treated as the front and axle 1 as the rear, so the controller needs
				// at least two axles.
				susspensionGeometry.wheelController_frontLeft.SetupCollider (v.axles [0].leftWheel, carTransforms.w_fl);
				susspensionGeometry.wheelController_frontRight.SetupCollider (v.axles [0].rightWheel, carTransforms.w_fr);
				susspensionGeometry.wheelController_rearLeft.SetupCollider (v.axles [1].leftWheel, carTransforms.w_rl);
				susspensionGeometry.wheelController_rearRight.SetupCollider (v.axles [1].rightWheel, carTransforms.w_rr);

				// AUTO shifting gives an automatic gearbox with Simple throttle/brake input; any
				// other mode gives a manual gearbox with Velocity4 input.
				v.gearbox.type = Settings.StearingSettings.gearsShiftingMode == GearsShiftingMode.AUTO ? Gearbox.Type.Automatic : Gearbox.Type.Manual;
				v.GetComponent<VPStandartInput_DFII> ().throttleAndBrakeMode =
					Settings.StearingSettings.gearsShiftingMode == GearsShiftingMode.AUTO ? VPStandartInput_DFII.ThrottleAndBrakeMode.Simple : VPStandartInput_DFII.ThrottleAndBrakeMode.Velocity4;
			}



			poorCar.CopyTransform (this.transform);
			// After matching this car's transform, the copy is moved 3 units along world right and
			// 0.115 up.
			poorCar.position += Vector3.right * 3f + Vector3.up * 0.115f;

			return poorCar.gameObject;
		}

		public GameObject InstantiatePoorBody(Transform parent, bool physics, bool ghost)
		{
			// Copied with no parent first, so its local TRS is taken relative to the world; after
			// reparenting, the local TRS is copied again to match the source body.
			var body = InstantiateObjects (susspensionGeometry.body, physics, ghost);
			body.transform.parent = parent;


			body.transform.CopyTransform (susspensionGeometry.body, TRSFlags.TRS, Space.Self);
			return body;
		}

		public GameObject InstantiateObjects(Transform root, bool colliders, bool ghost, Transform parent = null)
		{
			GameObject instance;
			bool colliderAdded = false;

			// A "Shadow" node is cloned with all its components and children; its subtree is not
			// walked, so no PE or PW nodes are collected from it.
			if (root.name == "Shadow") { // special case for shadow - use all features of original shadow sprite
				instance = Instantiate (root.gameObject);
				instance.transform.parent = parent;
			} else {
				// Any other node is rebuilt from an empty object, keeping only the components
				// copied below.
				instance = new GameObject (root.name);

				var meshRenderer = root.GetComponent<MeshRenderer> ();
				var meshFilter = root.GetComponent<MeshFilter> ();
				var rearLights = root.GetComponent<RearLights> ();

				instance.transform.parent = parent;
				instance.transform.CopyTransform (root, TRSFlags.TRS, Space.Self);


				if (rearLights != null) {
					var rl = instance.AddComponent<RearLights> ();
					rl.handbrakeBurst = rearLights.handbrakeBurst;
					rl.handbrake = rearLights.handbrake;
				}

				if (meshRenderer != null) {
					var myMeshRenderer = instance.AddComponent<MeshRenderer> ();
					// Ghost copies use the global ghost material instead of the source material.
					myMeshRenderer.sharedMaterial = ghost ? SingletonBehaviour<GlobalAssets>.instance.ghostMaterial : meshRenderer.sharedMaterial;

					// A mesh filter is only copied when the node also has a renderer.
					if (meshFilter != null) {
						var myMeshFilter = instance.AddComponent<MeshFilter> ();
						myMeshFilter.sharedMesh = meshFilter.sharedMesh;
					}
				}

				if (colliders) {
					colliderAdded = instance.CopyCollider (root);
				}

				if (colliderAdded) {
					instance.transform.localPosition += Vector3.up * 0.025f; // to avoid overlaying of collider edges and rest of car. It occurs by some reason on Android (iOS looks fine)
				}

				int childCount = root.childCount;
				for (int i = 0; i < childCount; i++) {
					Transform child = root.GetChild (i);
					// Inactive children are skipped along with their whole subtree.
					if (child.gameObject.activeSelf == false)
						continue;
					InstantiateObjects (child, colliders, ghost, instance.transform);
				}

				// Collected after the children, so a nested "PE" node is added before its
				// ancestor.
				if (root.name == "PE")
					exhaustParticleEmmiters.Add (instance.transform);
				if (root.name == "PW")
					transforms_PW.Add (instance.transform);
			}

			return instance;
		}
	}
}
