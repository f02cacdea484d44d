/*
 * Transition node that waits frame by frame until one of its condition children succeeds, then
 * continues along that child's output. Condition runtimes are collected once before the graph
 * starts, initialised with the entry input on Enter, and polled in order during Update. A
 * hardwired node takes its override output instead. Validation only warns about non-condition
 * children, which the runtime leaves out.
 */
using System.Collections.Generic;
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.Runtime;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.StateGraph.Nodes
{
	[NodeMenu("State/Transition"), NodeHelp("A node that will halt progress in a graph upon completion of connected Condition Nodes")]
	public class TransitionNode : VignetteNode
	{
		public override OutputRule OutputRule { get { return OutputRule.Variable(); } }

		public override bool TakesTime { get { return true; } }

		public override ContentValidation Validate()
		{
			var validate = base.Validate();

			if ( Children.HasAny() == false )
			{
				return validate;
			}

			for ( int i = 0; i < Children.Length; i++ )
			{
				var child = Children[i];
				if ( child != null && child is ConditionNode == false )
				{
					validate.Warning( child, "(ID:{0}) Child is not a Conditional Node and will be ignored", child.NodeID );
				}
			}

			return validate;
		}

		public class TransitionRuntime : VignetteRuntimeNode
		{
			protected List<ConditionRuntime> Conditions { get; private set; }

			public TransitionRuntime( VignetteNode node, VignetteRuntimeGraph runtimeGraph ) : base ( node, runtimeGraph )
			{ }

			public override void OnBeforeGraphStart()
			{
				base.OnBeforeGraphStart();
				// Enter and Update both read this list, so it must be filled before the node is
				// entered.
				Conditions = this.GetAllChildrenOfType<ConditionRuntime>();
			}

			public override void Enter( object input )
			{
				base.Enter( input );

				// Each condition receives the same input the transition was entered with.
				Conditions.ForEach( c => c.Init( input ) );

				if ( IsHardwired )
				{
					SelectChild( OverrideOutput );
				}
			}

			public override void Update()
			{
				base.Update();

				int conditionIndex = CheckConditions();
				if ( conditionIndex > -1 )
				{
					SelectChild( conditionIndex );
				}
			}

			/// <summary>
			/// Returns the output of the first succeeding condition, or -1 to keep waiting.
			/// Conditions after the winner are not updated that frame.
			/// </summary>
			int CheckConditions()
			{
				if ( IsHardwired )
				{
					return OverrideOutput;
				}

				for ( int i = 0; i < Conditions.Count; i++ )
				{
					ConditionRuntime condition = Conditions[i];

					condition.Update();

					if ( condition.Successful() == false )
					{
						continue;
					}

					condition.State = ConditionState.Success;
					// The slot is looked up in Source.Children rather than taken from i, because
					// non-condition children are not in Conditions. For example, with a
					// non-condition node at slot 0 and the winning condition at slot 2, this
					// returns 2.
					return System.Array.IndexOf( Source.Children, condition.Source );
				}

				return -1;
			}

			[VignetteGenerator( typeof( VignetteGeneratorDelegate ), typeof( TransitionNode ) )]
			static VignetteRuntimeNode Generate( VignetteNode node, VignetteRuntimeGraph runtimeGraph )
			{
				return new TransitionRuntime( node, runtimeGraph );
			}
		}
	}
}
