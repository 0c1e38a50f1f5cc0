/*
 * Converts a score into stars and reputation. Each threshold the score reaches adds one star, and
 * that star count picks the reputation reward.
 */
using UnityEngine;

namespace GamePlay
{
	[System.Serializable]
	public class StarsReputationInfo
	{
		public int[] stars;
		public int[] reputations;

		public StarsReputationInfo()
		{
			stars = new int[]{1000, 2000, 3000};
			reputations = new int[]{10, 20, 50};
		}

		public int StarsCollected(int score)
		{
			int stars = 0;
			for (int i = 0; i < this.stars.Length; i++)
			{
				if (score >= this.stars[i])
				{
					stars++;
				}
			}
			return stars;
		}

		public int ReputationCollected(int score)
		{
			int stars = StarsCollected(score);
			if (stars == 0)
			{
				return 0;
			}
			// With the defaults, score 2500 reaches 1000 and 2000, giving two stars and
			// reputations[1] = 20.
			return reputations[StarsCollected(score) - 1];
		}
	}
}
