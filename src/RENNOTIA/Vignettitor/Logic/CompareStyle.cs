namespace RENNOTIA.Vignettitor.Logic
{
	/// <summary>
	/// How a BranchExpression compares a value with Primary (and Secondary for the Between styles).
	/// </summary>
	public enum CompareStyle
	{
		Equals,
		Greater,
		GreaterOrEqual,
		Less,
		LessOrEqual,
		Between,
		BetweenInclusive
	}
}
