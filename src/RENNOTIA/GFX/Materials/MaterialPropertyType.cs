namespace RENNOTIA.GFX.Materials
{
	/// <summary>
	/// Kind of a material property binding (see MaterialPropertyBinding.TypeOf).
	/// </summary>
	public enum MaterialPropertyType
	{
		Color,
		Float,
		Matrix,
		Texture,
		Vector,
		Keyword
	}
}
