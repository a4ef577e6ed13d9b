/// <summary>
/// A finished round for the results screen: scoreVals holds pickups, coins earned and score,
/// in that order.
/// </summary>
public struct ResultsData
{
	public int[] scoreVals;
	public bool wasHiScore;
}
