using System;

namespace RENNOTIA.Vignettitor.VignetteData
{
	/// <summary>
	/// Help text the graph editor shows for the node type.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = false )]
	public class NodeHelpAttribute : Attribute
	{
		public NodeHelpAttribute( string helpText )
		{
			HelpText = helpText;
		}

		public string HelpText { get; private set; }
	}
}
