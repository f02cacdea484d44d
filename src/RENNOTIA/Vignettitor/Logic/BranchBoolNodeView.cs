/*
 * Editor view for two-way branch nodes. It uses the shared branch colour and labels connection 0
 * "False", connection 1 "True" and any other index "ERROR".
 */
using UnityEngine;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.Graph.NodeViews;
using RENNOTIA.Vignettitor.NodeViews;

namespace RENNOTIA.Vignettitor.Logic
{
	[NodeView(typeof(BranchBoolNode))]
	public class BranchBoolNodeView : VignetteNodeView
	{
		public BranchBoolNodeView() : base() {}

		protected override Color DefaultColor
		{
			get { return BranchNode.DrawColor; }
		}

		public override string GetConnectionLabel( int c )
		{
			switch ( c )
			{
			case BranchBoolNode.FalseChild:
				return "False";
			case BranchBoolNode.TrueChild:
				return "True";
			default:
				return "ERROR";
			}
		}
	}
}
