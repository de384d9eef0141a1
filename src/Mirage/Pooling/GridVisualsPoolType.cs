namespace Pelsara.Mirage.Pooling
{
	/// <summary>
	/// Pooled pieces of the outline drawn around the tiles a card can be played on.
	/// </summary>
	public enum GridVisualsPoolType
	{
		OuterCorner,
		InnerCorner,
		Straight,
		CrossSection,
	}
}
