/*
 * A serializable freestyle level that reports the FREESTYLE career mode and never unlocks by
 * reputation.
 */
using UnityEngine;

namespace GamePlay {
	[System.Serializable]
	public class FreestyleLevel : Level {
        public string freeStyleLevelName;
        public bool freeStyleEarnVideoAvailable;

		public static bool unlockedAll {
			get { return SourcePreff.Static.GetBool ("ul_all_fl", false); }
			set { SourcePreff.Static.SetBool ("ul_all_fl", value); }
		}

		public override int freeRidesAmountAtStart {
			// Only a level named exactly "Drift Zone" starts with three free rides; any other
			// freestyle level starts with none.
			get { return  freeStyleLevelName == "Drift Zone" ? 3 : 0; }
		}

		public override CareerMode careerMode {
			get {
				return CareerMode.FREESTYLE;
			}
		}

		public override string namingPrefix {
			get {
				return "freestyle_";
			}
		}

		public override bool unlockedByRep {
			get {
				return false;
			}
		}

		public override bool unlocked {
			get {
				// One stored flag unlocks every freestyle level at once, whatever its remaining
				// free rides.
				return unlockedByFreeRides || unlockedAll;
			}
		}

		public override bool showUnlockOneRideForWatchVideo {
			get {
				// The watch-video offer appears only on a locked level that has the video flag
				// set.
				return !unlocked && freeStyleEarnVideoAvailable;
			}
		}
	}
}
