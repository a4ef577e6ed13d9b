/// <summary>
/// The outcome of one gambling round: the snake drawn and whether it was new to the collection.
/// </summary>
public struct SnakeGamblingReward
{
	public eSnakeType sType;
	public bool wasNewSnake;
}
