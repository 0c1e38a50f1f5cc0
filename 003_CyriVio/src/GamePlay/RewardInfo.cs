namespace GamePlay {
	/// <summary>
	/// Coins paid for finishing a track with a number of stars; rewardedStarShifted is that star count,
	/// the index into LevelStatistic.NumberOfRewardsByStar.
	/// </summary>
	[System.Serializable]
	public class RewardInfo {
		public int coinReward;
		public int rewardedStarShifted;

		public RewardInfo(int coinReward, int rewardedStarShifted) {
			this.coinReward = coinReward;
			this.rewardedStarShifted = rewardedStarShifted;
		}
	}
}
