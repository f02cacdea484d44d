/*
 * Draws a BooleanCondition node from its stored Bool rather than from runtime state, coloured
 * green with the title "True" or red with the title "False".
 */
using RENNOTIA.StateGraph.Nodes;
using RENNOTIA.Core.OnGUI;
using RENNOTIA.Vignettitor.NodeViews;
using UnityEngine;
using RENNOTIA.Vignettitor.Graph.NodeViews;

namespace RENNOTIA.StateGraph.NodeViews
{
	[NodeView( typeof( BooleanCondition ) )]
	public class BooleanConditionNodeView : ConditionNodeView
	{
		public BooleanConditionNodeView()
		{ }

		protected override Color DefaultColor
		{
			// This replaces the state-based colour of ConditionNodeView, so runtime state does not
			// change this node's colour.
			get { return Value ? Color.green : Color.red; }
		}

		bool Value
		{
			get { return ((BooleanCondition)Node).Bool; }
		}

		protected override void DrawTitle()
		{
			GUI.Label( titleRect, Value.ToString(), OnGUIUtils.CenteredBlackTextStyle );
		}
	}
}
