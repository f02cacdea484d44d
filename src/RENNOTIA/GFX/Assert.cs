using UnityEngine;

namespace RENNOTIA.GFX
{
	/// <summary>
	/// Precondition checks for components. The Pragma says what a failed check does.
	/// </summary>
	public static class Assert
	{
		public enum Pragma
		{
			/// <summary>Log an error (with the context) and go on.</summary>
			Error,
			/// <summary>Throw an AssertException.</summary>
			Exception
		}

		public static void SupportsRenderTextures(Object context, Pragma pragma)
		{
			if (!SystemInfo.supportsRenderTextures)
				Fail(context, pragma, "'{0}' needs render textures, which this device does not support.", context);
		}

		/// <summary>
		/// Gives the Camera on the context's GameObject (null, after the failure, when there is none).
		/// </summary>
		public static void AttachedCamera(Component context, out Camera camera, Pragma pragma)
		{
			camera = context.GetComponent<Camera>();
			if (camera == null)
				Fail(context, pragma, "'{0}' needs a Camera on the same GameObject.", context);
		}

		public static void NotNull(Object context, Object value, string name, Pragma pragma)
		{
			if (value == null)
				Fail(context, pragma, "'{0}' has no '{1}' assigned.", context, name);
		}

		public static T GetComponent<T>(Component context, Pragma pragma) where T : Component
		{
			T component = context.GetComponent<T>();
			if (component == null)
				Fail(context, pragma, "'{0}' needs a {1} on the same GameObject.", context, typeof(T).Name);
			return component;
		}

		private static void Fail(Object context, Pragma pragma, string format, params object[] args)
		{
			if (pragma == Pragma.Exception)
				throw new AssertException(format, args);
			Debug.LogError(string.Format(format, args), context);
		}
	}
}
