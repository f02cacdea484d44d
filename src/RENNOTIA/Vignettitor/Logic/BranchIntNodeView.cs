/*
 * Editor view for integer branch nodes. It draws each check as numbered rows and labels each
 * connection with its check's text, or "Default" for the slot after the last check.
 */
using UnityEngine;
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.Graph.NodeViews;
using RENNOTIA.Vignettitor.NodeViews;
using RENNOTIA.Vignettitor.Logic;

namespace RENNOTIA.Vignettitor.Logic
{
	[NodeView( typeof( BranchIntNode ) )]
	public class BranchIntNodeView : VignetteNodeView
	{
		public BranchIntNodeView() : base()
		{ }

		protected override Color DefaultColor
		{
			get { return BranchNode.DrawColor; }
		}

		public override void Draw( Rect rect )
		{
			var node = Node as BranchIntNode;
			base.Draw( rect );

			var checkCount = node.Checks.SafeLength();
			if ( checkCount <= 0 )
			{
				DrawRows( "No Comparisons" );
			}
			else
			{
				for ( int i = 0; i < checkCount; i++ )
				{
					// Each check's text is split at periods and line breaks, so one check can take
					// several rows.
					DrawRows( string.Format( "{0} : {1}", i, node.Checks[i] ).Split( '.', '\n' ) );
				}
			}
		}

		public override string GetConnectionLabel( int c )
		{
			var branchNode = (BranchIntNode)Node;
			// An index above the check count, past the default slot, is labelled "ERROR".
			if ( branchNode.Checks == null || c > branchNode.Checks.Length )
				return "ERROR";
			else
				return c == branchNode.Checks.Length ? "Default" : branchNode.Checks[c].ToString();
		}
	}
}
