/// <summary>
/// Another game of the maker's, its store link and the coin reward for visiting it.
/// </summary>
public struct MoreGameData
{
	public Constants.eGalnoDexGames game;
	public string url;
	public int reward;

	public MoreGameData(Constants.eGalnoDexGames g, string u, int r)
	{
		game = g;
		url = u;
		reward = r;
	}
}
