using System.Collections.Generic;

namespace RENNOTIA.Vignettitor.VignetteData
{
	/// <summary>
	/// Runtime twin of a VignetteNode inside one VignetteRuntimeGraph. The graph calls
	/// OnBeforeGraphStart on every node, Enter when control arrives and Update each frame while
	/// the node is current; SelectChild passes control on and EndVignette stops the graph.
	/// </summary>
	public abstract class VignetteRuntimeNode
	{
		protected VignetteRuntimeGraph _runtime;

		protected VignetteRuntimeNode( VignetteNode node, VignetteRuntimeGraph runtimeGraph )
		{
			Source = node;
			_runtime = runtimeGraph;
			OverrideOutput = -1;
		}

		public VignetteNode Source { get; private set; }

		/// <summary>
		/// Debug override of the output the node takes; -1 lets the node choose.
		/// </summary>
		public int OverrideOutput { get; set; }

		public bool IsHardwired
		{
			get { return OverrideOutput >= 0; }
		}

		// The three hooks below are empty by design: subclasses add their behaviour.
		public virtual void OnBeforeGraphStart()
		{ }

		public virtual void Enter( object input )
		{ }

		public virtual void Update()
		{ }

		/// <summary>
		/// The node a run would reach from here; a plain node is itself the answer.
		/// </summary>
		public virtual T Lookahead<T>() where T : VignetteNode
		{
			return Source as T;
		}

		public List<T> GetAllChildrenOfType<T>()
		{
			var result = new List<T>();
			foreach ( var child in Source.Children )
			{
				if ( child != null && _runtime[child.NodeID] is T typed )
				{
					result.Add( typed );
				}
			}
			return result;
		}

		protected void SelectChild( int index )
		{
			_runtime.SelectChild( this, index );
		}

		protected void EndVignette()
		{
			_runtime.EndVignette( this );
		}
	}
}
