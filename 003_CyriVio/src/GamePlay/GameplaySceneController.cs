/*
 * On Awake, this component resets the level when the car was loaded without the main menu, then
 * prepares shared level objects and the car and starts the first game. It also looks up
 * LevelsMaker children by season name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GamePlay {
    public class GameplaySceneController : SingletonBehaviour<GameplaySceneController>
	{
        List<LevelsMaker> seasones;


		void Awake ()
		{
			if(CarCacheManager.carLoadedWithoutMainMenu){
				LevelsManager.instance.ResetLevel();
			}
			SetupLevel();
		}

		void SetupLevel()
		{
			SingletonBehaviour<GlobalAssets>.instance.InstantiateCommonObjectsForLevels();
			CarCacheManager.SetupForGameplay();
			GameplayController.StartGame(true);
		}

        void CollectSeasones() {
            seasones = new List<LevelsMaker>();
            seasones.AddRange(transform.GetComponentsInChildren<LevelsMaker>());
        }

        public LevelsMaker GetLevelMaker(string seasonName = null) {
            // Children are re-collected on every call, so the lookup reflects the current
            // hierarchy.
            CollectSeasones();
            if(seasonName == null)
                foreach(LevelsMaker levelMaker in seasones)
                    if(levelMaker.gameObject.activeSelf)
                        return levelMaker;
            // With a null name and no active maker, this falls through to Find, which matches only
            // a maker whose seasonName is also null, otherwise null.
            return seasones.Find((LevelsMaker u) => u.seasonName == seasonName);
        }
    }
}
