using System;

namespace RENNOTIA.Vignettitor.VignetteData
{
	/// <summary>
	/// Places the node type in the graph editor's new-node menu under a slash path.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = false )]
	public class NodeMenuAttribute : Attribute
	{
		public NodeMenuAttribute( string menuPath )
		{
			MenuPath = menuPath;
		}

		public string MenuPath { get; private set; }
	}
}
