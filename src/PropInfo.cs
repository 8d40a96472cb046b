/// <summary>
/// An item id with a count, e.g. one ingredient of a recipe.
/// </summary>
public class PropInfo
{
	public enum kQuality
	{
		white,
		green,
		blue,
		purple,
		orange
	}

	public int id;
	public int number;

	public PropInfo(int id, int number)
	{
		this.id = id;
		this.number = number;
	}
}
