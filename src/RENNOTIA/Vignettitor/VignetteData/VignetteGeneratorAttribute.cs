using System;

namespace RENNOTIA.Vignettitor.VignetteData
{
	public delegate VignetteRuntimeNode VignetteGeneratorDelegate( VignetteNode node, VignetteRuntimeGraph runtimeGraph );

	/// <summary>
	/// Marks a static Generate method of the delegate type's signature that builds the runtime
	/// twin of NodeType (and of its subclasses that have no generator of their own).
	/// </summary>
	[AttributeUsage( AttributeTargets.Method )]
	public class VignetteGeneratorAttribute : Attribute
	{
		public VignetteGeneratorAttribute( Type delegateType, Type nodeType )
		{
			DelegateType = delegateType;
			NodeType = nodeType;
		}

		public Type DelegateType { get; private set; }
		public Type NodeType { get; private set; }
	}
}
