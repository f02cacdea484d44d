/*
 * Gives transition nodes one fixed colour in the editor, whatever their runtime state.
 */
using RENNOTIA.StateGraph.Nodes;
using RENNOTIA.Vignettitor.Graph.NodeViews;
using RENNOTIA.Vignettitor.NodeViews;
using UnityEngine;

namespace RENNOTIA.StateGraph.NodeViews
{
	[NodeView(typeof(TransitionNode))]
	public class TransitionNodeView : VignetteNodeView
	{
		public TransitionNodeView() : base() {}

		protected override Color DefaultColor
		{
			get
			{
				return new Color32( 155, 89, 182, 255 );
			}
		}
	}
}
