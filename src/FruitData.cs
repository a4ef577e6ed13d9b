/// <summary>
/// The arena cell of one fruit slot; row -1 marks an empty slot.
/// </summary>
public struct FruitData
{
	public int row;
	public int col;

	public FruitData(int r, int c)
	{
		row = r;
		col = c;
	}
}
