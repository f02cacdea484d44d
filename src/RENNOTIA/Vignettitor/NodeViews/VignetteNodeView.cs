using System;
using System.Linq;
using RENNOTIA.Core.OnGUI;
using RENNOTIA.Vignettitor.Graph.NodeViews;
using RENNOTIA.Vignettitor.VignetteData;
using UnityEngine;

namespace RENNOTIA.Vignettitor.NodeViews
{
	/// <summary>
	/// Draws one node box of the graph editor (IMGUI, inside the node's own window): the title in
	/// titleRect, then rows. RuntimeNode is the node's runtime twin while a graph plays, null
	/// while only editing.
	/// </summary>
	public class VignetteNodeView
	{
		const float TitleHeight = 20f;

		VignetteRuntimeGraph _runtimeGraph;

		public VignetteNodeView()
		{ }

		/// <summary>
		/// Makes the view of the node: the [NodeView] class of its type or of its nearest base
		/// type, else this plain view.
		/// </summary>
		public static VignetteNodeView Create( VignetteNode node, VignetteRuntimeGraph runtimeGraph = null )
		{
			Type viewType = typeof( VignetteNodeView );
			var candidates = typeof( VignetteNodeView ).Assembly.GetTypes().Concat( node.GetType().Assembly.GetTypes() )
				.Where( t => typeof( VignetteNodeView ).IsAssignableFrom( t ) && !t.IsAbstract ).ToList();

			for ( var type = node.GetType(); type != typeof( VignetteNode ); type = type.BaseType )
			{
				var match = candidates.FirstOrDefault( t => t.GetCustomAttributes( typeof( NodeViewAttribute ), false )
					.Any( a => ( (NodeViewAttribute)a ).NodeType == type ) );
				if ( match != null )
				{
					viewType = match;
					break;
				}
			}

			var view = (VignetteNodeView)Activator.CreateInstance( viewType );
			view.Node = node;
			view._runtimeGraph = runtimeGraph;
			return view;
		}

		protected VignetteNode Node { get; private set; }

		protected VignetteRuntimeNode RuntimeNode
		{
			get { return _runtimeGraph != null ? _runtimeGraph[Node.NodeID] : null; }
		}

		protected Rect titleRect { get; private set; }

		protected virtual Color DefaultColor
		{
			get { return Color.gray; }
		}

		/// <summary>
		/// The colour the editor fills the box with.
		/// </summary>
		public Color BoxColor
		{
			get { return DefaultColor; }
		}

		public virtual void Draw( Rect rect )
		{
			titleRect = new Rect( 0f, 0f, rect.width, TitleHeight );
			DrawTitle();
		}

		protected virtual void DrawTitle()
		{
			string title = string.IsNullOrEmpty( Node.name ) ? Node.GetType().Name : Node.name;
			GUI.Label( titleRect, string.Format( "{0} ({1})", title, Node.NodeID ), OnGUIUtils.CenteredBlackTextStyle );
		}

		protected void DrawRows( params string[] rows )
		{
			foreach ( var row in rows )
			{
				GUILayout.Label( row, OnGUIUtils.LeftAlignedWrappedLabel );
			}
		}

		/// <summary>
		/// Label of output c; plain nodes leave their outputs unlabelled.
		/// </summary>
		public virtual string GetConnectionLabel( int c )
		{
			return string.Empty;
		}
	}
}
