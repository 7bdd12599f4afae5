namespace EvriDor.Managers
{
	/// <summary>
	/// Values a designer tunes in the inspector. The defaults below are the ones the game ships with.
	/// </summary>
	public class DataSetter : WSingleton<DataSetter>
	{
		/// <summary>
		/// Anxious emoji in Story mode: seconds before the first showing, seconds it stays up, and
		/// seconds between showings (0 shows it once).
		/// </summary>
		public float emojiPlayDelay_Anxious = 1f;
		public float emojiPlayDuration_Anxious = 2f;
		public float emojiLoopInterval_Anxious = 5f;

		/// <summary>
		/// Adored emoji after the balls combine. GlobalManager starts a new showing whenever none is
		/// playing or waiting out its delay, in place of the one before.
		/// </summary>
		public float emojiPlayDelay_Adored = 0f;
		public float emojiPlayDuration_Adored = 2f;
		public float emojiLoopInterval_Adored = 0f;

		/// <summary>
		/// Upward velocity the ball leaves the ground with.
		/// </summary>
		public float playerBounceVelocityY = 118f;

		/// <summary>
		/// Blocks broken in one fall that make the ball invincible, in Level and Infinite mode and in
		/// Story mode after the balls combine.
		/// </summary>
		public int invincibleComboCondition = 3;
		public int invincibleComboCondition_StoryMode = 2;

		/// <summary>
		/// Factor applied to the bounce velocity once the balls combine in Story mode.
		/// </summary>
		public float playerBounceVelocityAdjustRatio = 0.8f;

		/// <summary>
		/// Diamonds given on each of the seven sign-in days.
		/// </summary>
		public int[] diamond_SignInRewards = { 5, 10, 15, 20, 25, 30, 50 };

		/// <summary>
		/// Diamonds charged for each revive in a run.
		/// </summary>
		public int[] diamond_RevivePrizes = { 10 };

		/// <summary>
		/// Seconds of the Story mode countdown.
		/// </summary>
		public float playTime = 60f;

		/// <summary>
		/// Diamonds given for winning a Story level.
		/// </summary>
		public int levelPassAward = 20;

		private DataSetter() { }
	}

}
