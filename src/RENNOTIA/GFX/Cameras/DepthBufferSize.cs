namespace RENNOTIA.GFX.Cameras
{
	/// <summary>
	/// Bits of the depth buffer of an offscreen buffer.
	/// </summary>
	public enum DepthBufferSize
	{
		ZERO = 0,
		SIXTEEN = 16,
		TWENTY_FOUR = 24
	}
}
