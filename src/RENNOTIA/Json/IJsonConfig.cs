using System;
using System.Collections.Generic;

namespace RENNOTIA.Json
{
	/// <summary>
	/// The JSON settings service (JsonConfig registers itself): which UnityEngine.Object types are
	/// written as tokens, and the resolver that makes and reads those tokens.
	/// </summary>
	public interface IJsonConfig
	{
		HashSet<Type> ResolveTypes { get; }
		IUObjectTokenResolver Resolver { get; }
	}
}
