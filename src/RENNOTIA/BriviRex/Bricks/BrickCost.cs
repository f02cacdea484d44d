namespace RENNOTIA.BriviRex.Bricks
{
	/// <summary>
	/// Allows us to track how much we should charge for a given brick based on its prefab config.
	/// </summary>
	public class BrickCost
	{
		/// <summary>
		/// The maximum price a single prefab is allowed to cost.
		/// </summary>
		public const int MAX_COST = 250;

		/// <summary>
		/// The minimum price the prefab can cost.
		/// </summary>
		public const int BASE_COST = 10;

		/// <summary>
		/// Extra cost charged for unique prefabs.
		/// </summary>
		public const int UNIQUE_DRAWCALL_COST = 35;
	}
}
