namespace RENNOTIA.Vignettitor.NodeViews
{
	/// <summary>
	/// A node that supplies the text its view shows.
	/// </summary>
	public interface IHasNodeViewString
	{
		string ViewString { get; }
	}
}
