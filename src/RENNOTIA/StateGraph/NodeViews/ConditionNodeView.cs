/*
 * Colours condition nodes in the editor by the live state of their runtime node, and gives
 * subclasses typed access to the underlying ConditionNode.
 */
using RENNOTIA.Vignettitor.NodeViews;
using UnityEngine;
using RENNOTIA.StateGraph.Nodes;
using RENNOTIA.Vignettitor.Graph.NodeViews;

namespace RENNOTIA.StateGraph.NodeViews
{
	[NodeView(typeof(ConditionNode))]
	public class ConditionNodeView : VignetteNodeView
	{
		public ConditionNodeView() : base()
		{ }

		protected override Color DefaultColor
		{
			get
			{
				// When the runtime node is not a ConditionRuntime, or the state is not listed, the
				// same fixed fallback colour is returned.
				var node = RuntimeNode as ConditionRuntime;
				if ( node == null )
				{
					return new Color32( 189, 195, 199, 255 );
				}

				switch ( node.State )
				{
				case ConditionState.Processing:
					return Color.yellow;
				case ConditionState.Failure:
					return Color.red;
				case ConditionState.Success:
					return Color.green;
				default:
					return new Color32( 189, 195, 199, 255 );
				}
			}
		}

		protected ConditionNode ConditionNode { get { return (ConditionNode)Node; } }
	}
}
