using System.Collections.Generic;
using RENNOTIA.Vignettitor.Graph;
using UnityEngine;

namespace RENNOTIA.Vignettitor.VignetteData
{
	/// <summary>
	/// A node of a vignette graph asset. Children are its outputs in slot order (a slot may be
	/// empty); NodeID keys its runtime twin in a VignetteRuntimeGraph.
	/// </summary>
	public abstract class VignetteNode : ScriptableObject
	{
		[SerializeField] private int _nodeId;
		[SerializeField] private VignetteNode[] _children = new VignetteNode[0];

		protected VignetteNode()
		{ }

		public int NodeID
		{
			get { return _nodeId; }
			set { _nodeId = value; }
		}

		public VignetteNode[] Children
		{
			get { return _children; }
			set { _children = value ?? new VignetteNode[0]; }
		}

		public virtual OutputRule OutputRule
		{
			get { return OutputRule.Static( 1 ); }
		}

		/// <summary>
		/// True when the graph waits in this node across updates instead of passing straight on.
		/// </summary>
		public virtual bool TakesTime
		{
			get { return false; }
		}

		/// <summary>
		/// A plain node ends a lookahead, so it can only stand for a T by being one.
		/// </summary>
		public virtual bool SupportsLookahead<T>()
		{
			return this is T;
		}

		public virtual bool ValidateChildrenCount()
		{
			return OutputRule.Accepts( Children.Length );
		}

		public virtual ContentValidation Validate()
		{
			var validation = new ContentValidation();
			if ( !ValidateChildrenCount() )
			{
				validation.Error( this, "(ID:{0}) Has {1} outputs where {2} are expected", NodeID, Children.Length, OutputRule );
			}
			return validation;
		}

		public List<T> GetAllChildrenOfType<T>()
		{
			var result = new List<T>();
			foreach ( var child in Children )
			{
				if ( child is T typed )
				{
					result.Add( typed );
				}
			}
			return result;
		}
	}
}
