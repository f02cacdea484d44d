/*
 * Holds editor-set JSON settings as a ScriptableObject asset. Each time Unity deserializes it, it
 * rebuilds its runtime view and registers itself with Services as the IJsonConfig.
 */
using System;
using System.Collections.Generic;
using RENNOTIA.Core;
using UnityEngine;

namespace RENNOTIA.Json
{
	[CreateAssetMenu(menuName = "Framework/Json Config", fileName = "JsonConfig.asset")]
	public class JsonConfig : ScriptableObject, ISerializationCallbackReceiver, IJsonConfig, IService
	{
		[SerializeField] private string[] _typeNames;
		[SerializeField] private UnityEngine.Object _serializationConverter;

		public HashSet<Type> ResolveTypes { get; private set; }
		public IUObjectTokenResolver Resolver { get; private set; }

		public void OnBeforeSerialize()
		{
		}

		public void OnAfterDeserialize()
		{
			// If the assigned object does not implement IUObjectTokenResolver, Resolver keeps its
			// earlier value rather than being cleared.
			var resolver = _serializationConverter as IUObjectTokenResolver;
			if (resolver != null)
			{
				Resolver = resolver;
			}

			ResolveTypes = new HashSet<Type>();
			var len = _typeNames.SafeLength();
			
			for (var i = 0; i < len; i++)
			{
				// A name that Type.GetType cannot find yields null and is dropped, as is any type
				// that does not derive from UnityEngine.Object.
				var t = Type.GetType(_typeNames[i]);
				
				// Shouldn't ever not be true.
				// It's resolving a type we already compiled. 
				if (t != null && typeof(UnityEngine.Object).IsAssignableFrom(t))
				{
					ResolveTypes.Add(t);
				}
			}
			
			Services.Register<IJsonConfig>(this);
		}
	}
}
