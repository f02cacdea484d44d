using System;

namespace RENNOTIA.Vignettitor.Graph.NodeViews
{
	/// <summary>
	/// Binds a node-view class to the node type it draws; node types without a view of their own
	/// use their nearest base type's (see VignetteNodeView.Create).
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = false )]
	public class NodeViewAttribute : Attribute
	{
		public NodeViewAttribute( Type nodeType )
		{
			NodeType = nodeType;
		}

		public Type NodeType { get; private set; }
	}
}
