// Stand-in for Prime31 Play Game Services' data types (scores, snapshots, their metadata, and the enums the game passes).
namespace Prime31
{
	/// <summary>One leaderboard entry.</summary>
	public class GPGScore
	{
		public string leaderboardId;
		public string displayName;
		/// <summary>1 for the best score.</summary>
		public long rank;
		public long value;
	}

	/// <summary>A saved game in the cloud: its name and its bytes.</summary>
	public class GPGSnapshot
	{
		public GPGSnapshotMetadata metadata;
		public byte[] snapshotData;
	}

	public class GPGSnapshotMetadata
	{
		public string name;
	}

	/// <summary>Named by the game only as a list element type.</summary>
	public class GPGAchievementMetadata
	{
	}

	/// <summary>Named by the game only as a list element type.</summary>
	public class GPGPlayerInfo
	{
	}

	public enum GPGLeaderboardTimeScope
	{
		AllTime = 3
	}

	public enum GPGSnapshotConflictPolicy
	{
		LastKnownGood = 3
	}
}
