/*
 * Base for state-graph condition nodes, with one fixed output by default and editor validation
 * that subclasses tune through three virtual switches. Validate reports an error when there are no
 * children. When asked, it also checks child types and shared paths. It warns when the child count
 * is below the recommended number.
 */
using System.Collections.Generic;
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.VignetteData;
using UnityEngine;

namespace RENNOTIA.StateGraph.Nodes
{
	public abstract class ConditionNode : VignetteNode
	{
		protected ConditionNode()
		{ }

		public override OutputRule OutputRule
		{
			get { return OutputRule.Static( 1 ); }
		}

		/// <summary>
		/// In Validate this produces a warning, not an error.
		/// </summary>
		protected virtual int MinimumChildren
		{
			get { return 1; }
		}

		protected virtual bool RequiresConditionalChildren
		{
			get { return false; }
		}

		protected virtual bool RequireSinglePath
		{
			get { return false; }
		}

		public override ContentValidation Validate()
		{
			var validate = base.Validate();

			if ( Children.HasAny() )
			{
				// Each non-condition child gets its own warning inside AllConditional, and then
				// this line adds a single error.
				if ( RequiresConditionalChildren && !AllConditional( validate ) )
				{
					validate.Error( this, "(ID:{0}) All children must be a conditional nodes", NodeID );
				}

				if ( RequireSinglePath )
				{
					validate = ValidateChildPaths( validate );
				}

				if ( Children.Length < MinimumChildren )
				{
					validate.Warning( this, "(ID:{0}) Has less than the recommended number of children: {1}", NodeID, MinimumChildren );
				}
			}
			else
			{
				validate.Error( this, "(ID:{0}) Requires at least one child", NodeID );
			}

			return validate;
		}

		/// <summary>
		/// Null slots are skipped, and the loop does not stop early, so every non-condition child
		/// is warned about, not just the first.
		/// </summary>
		protected bool AllConditional( ContentValidation validate )
		{
			bool allConditional = true;
			foreach ( var child in Children )
			{
				if ( child != null && child is ConditionNode == false )
				{
					allConditional = false;
					validate.Warning( this, "(ID:{0}) Invalid child node type ({1})", NodeID, child );
				}
			}
			return allConditional;
		}

		/// <summary>
		/// The first output of the first condition child sets the target. Any child whose first
		/// output leads elsewhere is an error. Empty slots and children with no output are not compared.
		/// </summary>
		ContentValidation ValidateChildPaths( ContentValidation validate )
		{
			// Without a first child that has its own first output, there is no target to compare
			// against.
			if ( !IsValidChild( Children[0] ) )
			{
				return validate;
			}

			List<ConditionNode> children = this.GetAllChildrenOfType<ConditionNode>();
			// For example, if the first condition child leads to node 7 and another child's first
			// output leads to node 9, that other child is given an error.
			int targetNodeID = children[0].Children[0].NodeID;

			foreach ( var child in Children )
			{
				if ( child != null && child.Children.HasAny() && child.Children[0] != null && child.Children[0].NodeID != targetNodeID )
				{
					validate.Error( child, "(ID:{0}) All children must share a path with node {1}", NodeID, children[0].NodeID );
				}
			}

			return validate;
		}

		bool IsValidChild( VignetteNode node )
		{
			return node != null && node.Children.SafeGet( 0 ) != null;
		}
	}
}
