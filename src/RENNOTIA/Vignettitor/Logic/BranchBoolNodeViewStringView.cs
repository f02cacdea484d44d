using UnityEngine;
using RENNOTIA.Core.OnGUI;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.NodeViews;
using RENNOTIA.Vignettitor.Logic;

namespace RENNOTIA.Vignettitor.Logic
{
	/// <summary>
	/// And example Bool Branch Node View that uses a String to display as the node text
	/// </summary>
	public abstract class BranchBoolNodeViewStringView : BranchBoolNodeView
	{
		protected BranchBoolNodeViewStringView() : base()
		{ }

		/// <summary>
		/// The base node is drawn first so the label is laid out after it. Nodes without
		/// IHasNodeViewString get only the base drawing.
		/// </summary>
		public override void Draw( Rect rect )
		{
			IHasNodeViewString node = Node as IHasNodeViewString;

			base.Draw( rect );
			if ( node != null )
			{
				GUILayout.Label( node.ViewString, OnGUIUtils.LeftAlignedWrappedLabel );
			}
		}
	}
}
