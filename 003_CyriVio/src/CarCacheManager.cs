using GamePlay;
using UnityEngine;
using VehiclePhysics;

/// <summary>
/// Makes the race car: the player's chosen car with its customization (DriveCustomizationRoot,
/// loaded from the preferences), built with its physics; a scene without the garage uses the car
/// placed in it.
/// </summary>
public static class CarCacheManager
{
	static GameObject cachedCar;

	/// <summary>
	/// True when the race scene was opened without choosing a level in the main menu.
	/// </summary>
	public static bool carLoadedWithoutMainMenu
	{
		get { return LevelsManager.instance.currentLevel == null; }
	}

	public static void SetupForGameplay()
	{
		if (cachedCar == null)
		{
			DriveCustomizationRoot root = DriveCustomizationRoot.playerCustomization;
			if (root != null && root.customizationController != null && root.currentCustomizableCar != null)
			{
				cachedCar = root.currentCustomizableCar.InstantiatePoorCar(true, false);
				cachedCar.SetActive(true);
			}
			else
			{
				VPVehicleController sceneCar = Object.FindObjectOfType<VPVehicleController>();
				cachedCar = sceneCar != null ? sceneCar.gameObject : new GameObject("Car");
				if (sceneCar == null)
					cachedCar.AddComponent<VPVehicleController>();
			}
		}
		PlayerCar.Setup(cachedCar);
	}
}
