using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RENNOTIA.Vignettitor.Runtime;

namespace RENNOTIA.Vignettitor.VignetteData
{
	/// <summary>
	/// Runs a vignette graph: builds the runtime twin of every node reachable from the entry
	/// through the [VignetteGenerator] methods, starts at the entry node, updates the current node
	/// each frame and follows SelectChild until EndVignette or an unconnected output.
	/// </summary>
	public class VignetteRuntimeGraph
	{
		const int MaxStepsPerAdvance = 10000;

		static Dictionary<(Type, Type), Delegate> s_generators;

		readonly Dictionary<int, VignetteRuntimeNode> _nodes = new Dictionary<int, VignetteRuntimeNode>();
		VignetteRuntimeNode _next;
		object _input;

		public VignetteRuntimeGraph( VignetteNode entry )
		{
			if ( entry == null )
			{
				throw new ArgumentNullException( "entry" );
			}

			Entry = entry;
			var open = new Stack<VignetteNode>();
			open.Push( entry );
			while ( open.Count > 0 )
			{
				var node = open.Pop();
				if ( _nodes.TryGetValue( node.NodeID, out VignetteRuntimeNode built ) )
				{
					if ( built.Source != node )
					{
						throw new VignetteNodeException( node, this, "NodeID is already used by " + built.Source.name );
					}
					continue;
				}

				_nodes.Add( node.NodeID, Generate( node ) );
				foreach ( var child in node.Children )
				{
					if ( child != null )
					{
						open.Push( child );
					}
				}
			}
		}

		public VignetteNode Entry { get; private set; }

		public VignetteRuntimeNode Current { get; private set; }

		/// <summary>
		/// True from Start until the vignette ends.
		/// </summary>
		public bool IsRunning { get; private set; }

		public VignetteRuntimeNode this[int nodeId]
		{
			get { return _nodes.TryGetValue( nodeId, out VignetteRuntimeNode node ) ? node : null; }
		}

		/// <summary>
		/// The input is handed to every node entered during this run.
		/// </summary>
		public void Start( object input = null )
		{
			_input = input;
			IsRunning = true;
			foreach ( var node in _nodes.Values )
			{
				node.OnBeforeGraphStart();
			}

			_next = this[Entry.NodeID];
			Advance();
		}

		public void Update()
		{
			if ( !IsRunning )
			{
				return;
			}

			Current.Update();
			Advance();
		}

		/// <summary>
		/// Only the current node leads: nodes updated by another node (a condition updates its condition
		/// children) do not move the graph.
		/// </summary>
		internal void SelectChild( VignetteRuntimeNode from, int index )
		{
			if ( !IsRunning || from != Current )
			{
				return;
			}

			var children = from.Source.Children;
			if ( index < 0 || index >= children.Length )
			{
				throw new VignetteNodeException( from.Source, this, string.Format( "Output {0} does not exist ({1} outputs)", index, children.Length ) );
			}

			if ( children[index] == null )
			{
				Stop(); // An unconnected output ends the vignette.
			}
			else
			{
				_next = this[children[index].NodeID];
			}
		}

		internal void EndVignette( VignetteRuntimeNode from )
		{
			if ( IsRunning && from == Current )
			{
				Stop();
			}
		}

		void Stop()
		{
			IsRunning = false;
			_next = null;
		}

		void Advance()
		{
			for ( int steps = 0; _next != null && IsRunning; steps++ )
			{
				if ( steps == MaxStepsPerAdvance )
				{
					throw new VignetteNodeException( _next.Source, this, "The graph loops without any node waiting" );
				}

				Current = _next;
				_next = null;
				Current.Enter( _input );
			}
		}

		VignetteRuntimeNode Generate( VignetteNode node )
		{
			var generator = FindGenerator( node.GetType(), false ) ?? FindGenerator( node.GetType(), true );
			if ( generator == null )
			{
				throw new VignetteNodeException( node, this, "No [VignetteGenerator] method builds " + node.GetType().Name );
			}
			return ( (VignetteGeneratorDelegate)generator )( node, this );
		}

		/// <summary>
		/// The node type's own generator, else its nearest base type's. A miss rescans, as
		/// assemblies may have loaded since the last scan.
		/// </summary>
		static Delegate FindGenerator( Type nodeType, bool rescan )
		{
			if ( s_generators == null || rescan )
			{
				s_generators = ScanGenerators();
			}

			for ( var type = nodeType; type != null; type = type.BaseType )
			{
				if ( s_generators.TryGetValue( (typeof( VignetteGeneratorDelegate ), type), out Delegate generator ) )
				{
					return generator;
				}
			}
			return null;
		}

		static Dictionary<(Type, Type), Delegate> ScanGenerators()
		{
			var found = new Dictionary<(Type, Type), Delegate>();
			var own = typeof( VignetteGeneratorAttribute ).Assembly;
			var ownName = own.GetName().Name;
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

			foreach ( var assembly in AppDomain.CurrentDomain.GetAssemblies() )
			{
				if ( assembly != own && assembly.GetReferencedAssemblies().All( a => a.Name != ownName ) )
				{
					continue;
				}

				foreach ( var type in assembly.GetTypes() )
				{
					foreach ( var method in type.GetMethods( flags ) )
					{
						foreach ( var attribute in method.GetCustomAttributes<VignetteGeneratorAttribute>( false ) )
						{
							found[(attribute.DelegateType, attribute.NodeType)] = Delegate.CreateDelegate( attribute.DelegateType, method );
						}
					}
				}
			}
			return found;
		}
	}
}
