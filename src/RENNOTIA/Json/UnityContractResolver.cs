/*
 * Customises Newtonsoft contracts for Unity types and is shared through the static Resolver
 * instance. ScriptableObject types get a creator that calls ScriptableObject.CreateInstance,
 * cached per type. Member selection follows Newtonsoft's rules but also admits fields marked with
 * Unity's SerializeField, which CreateProperty then makes readable and writable. Members declared
 * on UnityEngine.Object itself are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;
using UnityEngine;

namespace RENNOTIA.Json
{
	public class UnityContractResolver : DefaultContractResolver
	{
		public static readonly UnityContractResolver Resolver = new UnityContractResolver();

		/// <summary>
		/// Holds one creator delegate per ScriptableObject type, reused whenever CreateContract
		/// runs again for that type.
		/// </summary>
		private readonly Dictionary<Type, Func<object>> _createInstanceDelegates = new Dictionary<Type, Func<object>>();

		public UnityContractResolver()
		{
		}

		protected override JsonContract CreateContract(Type objectType)
		{
			var contract = base.CreateContract(objectType);
			if (!typeof(ScriptableObject).IsAssignableFrom(objectType))
			{
				return contract;
			}

			// Scriptable Objects can't use the serialization constructor, and can't be initialized
			// by a simple Automatic() method, so instead we use ScriptableObject.CreateInstance.
			Func<object> createInstance;
			if (!_createInstanceDelegates.TryGetValue(objectType, out createInstance))
			{
				createInstance = delegate { return ScriptableObject.CreateInstance(objectType); };
				_createInstanceDelegates.Add(objectType, createInstance);
			}
			contract.DefaultCreator = createInstance;
			return contract;
		}

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			// Reads the type's serialization mode from its attributes. flattenedMembers covers
			// every instance and static field and property of any visibility, minus indexers.
			var memberSerialization = JsonTypeReflector.GetObjectMemberSerialization(objectType, false);
			var flattenedMembers = ReflectionUtils.GetFieldsAndProperties(objectType, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(m => !ReflectionUtils.IsIndexedProperty(m))
				.ToList();

			var members = new List<MemberInfo>();

			if (memberSerialization != MemberSerialization.Fields)
			{
				var dc = JsonTypeReflector.GetDataContractAttribute(objectType);

				// defaultMembers holds what the base resolver's search flags select; any other
				// member must earn its place through one of the attribute checks below.
				var defaultMembers = ReflectionUtils.GetFieldsAndProperties(objectType, DefaultMembersSearchFlags)
					.Where(m => !ReflectionUtils.IsIndexedProperty(m))
					.ToList();

				// Checks run in order and a member is added at most once: default member,
				// JsonProperty, JsonRequired, DataMember on a DataContract type, then Unity's
				// SerializeField. For example, a private [SerializeField] int _hp is picked up by
				// the last check.
				foreach (var member in flattenedMembers)
				{
					// exclude members that are compiler generated if set
					if (SerializeCompilerGeneratedMembers || !member.IsDefined(typeof(CompilerGeneratedAttribute), true))
					{
						if (defaultMembers.Contains(member))
						{
							members.Add(member);
						}
						else if (JsonTypeReflector.GetAttribute<JsonPropertyAttribute>(member) != null)
						{
							members.Add(member);
						}
						else if (JsonTypeReflector.GetAttribute<JsonRequiredAttribute>(member) != null)
						{
							members.Add(member);
						}
						else if (dc != null && JsonTypeReflector.GetAttribute<DataMemberAttribute>(member) != null)
						{
							members.Add(member);
						}
						else if (memberSerialization == MemberSerialization.Fields && member.MemberType() == MemberTypes.Field)
						{
							members.Add(member);
						}
						else if (JsonTypeReflector.GetAttribute<SerializeField>(member) != null)
						{
							members.Add(member);
						}
					}
				}
			}
			else
			{
				// In fields mode every non-static field is taken regardless of visibility, and
				// properties are skipped.
				foreach (var member in flattenedMembers)
				{
					var field = member as FieldInfo;
					if (field != null && !field.IsStatic)
					{
						members.Add(member);
					}
				}
			}

			return members;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);

			// Properties declared directly on UnityEngine.Object, such as name and hideFlags, are
			// never written or read.
			if (property.DeclaringType == typeof(UnityEngine.Object))
			{
				property.Ignored = true;
			}
			else
			{
				var serializeField = JsonTypeReflector.GetAttribute<SerializeField>(member);
				if (serializeField != null)
				{
					// The base resolver grants access to non-public members only when they carry
					// Newtonsoft attributes. Forcing both flags lets a private SerializeField
					// field be written and read.
					property.Readable = true;
					property.Writable = true;
				}
			}

			return property;
		}
	}
}
