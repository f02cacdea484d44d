using System;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.Vignettitor.Runtime
{
	/// <summary>
	/// Thrown when a node cannot run as built (e.g. a wrong number of children); carries the node
	/// for the error report.
	/// </summary>
	public class VignetteNodeException : Exception
	{
		public VignetteNodeException( VignetteNode node, VignetteRuntimeGraph runtimeGraph, string message )
			: base( node == null ? message : string.Format( "{0} (ID:{1}): {2}", node.GetType().Name, node.NodeID, message ) )
		{
			Node = node;
		}

		public VignetteNode Node { get; private set; }
	}
}
