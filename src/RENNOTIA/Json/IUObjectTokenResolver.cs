using System;

namespace RENNOTIA.Json
{
	/// <summary>
	/// Maps UnityEngine.Object references to serializable tokens and back (the asset Index uses
	/// asset guids).
	/// </summary>
	public interface IUObjectTokenResolver
	{
		/// <summary>
		/// The token of obj, or null when it has none.
		/// </summary>
		string ObjectToToken(UnityEngine.Object obj);

		/// <summary>
		/// The object of the token if it is a type, else null.
		/// </summary>
		UnityEngine.Object TokenToObject(string token, Type type);
	}
}
