/// <summary>
/// The game's leaderboards, each with the id the leaderboard service knows it by.
/// </summary>
public class Leaderboard
{
	public static readonly Leaderboard GPGTopMountainGoats = new Leaderboard("leaderboard_top_mountain_goats");

	public string Id { get; private set; }

	private Leaderboard(string id)
	{
		Id = id;
	}
}
