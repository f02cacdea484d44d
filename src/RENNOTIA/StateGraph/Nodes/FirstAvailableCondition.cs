/*
 * Condition that succeeds as soon as any of its condition children does, then follows that child's
 * own output slot. Because of this it takes a variable number of outputs. Successful records the
 * winning slot, Enter selects it and Init clears it, so Successful must run after Init and before
 * Enter.
 */
using RENNOTIA.Vignettitor.Runtime;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.StateGraph.Nodes
{
	[NodeMenu( "State/First Available" ), NodeHelp( "Takes the path of the first child to return successfully." )]
	public class FirstAvailableCondition : ConditionNode
	{
		public override OutputRule OutputRule
		{
			get { return OutputRule.Variable(); }
		}

		protected override bool RequiresConditionalChildren
		{
			get { return true; }
		}

		protected override int MinimumChildren
		{
			get { return 2; }
		}

		public class FirstAvailableConditionRuntime : ConditionRuntime
		{
			int _selectedChild = -1;

			public FirstAvailableConditionRuntime( VignetteNode node, VignetteRuntimeGraph runtimeGraph ) : base ( node, runtimeGraph )
			{ }

			public override void Init( object input )
			{
				base.Init( input );

				_selectedChild = -1;
			}

			public override void Enter( object input )
			{
				State = ConditionState.Success;

				SelectChild( IsHardwired ? OverrideOutput : _selectedChild );
			}

			public override bool Successful()
			{
				if ( IsHardwired )
				{
					return true;
				}

				for ( int i = 0; i < Conditions.Count; i++ )
				{
					ConditionRuntime child = Conditions[i];

					if ( child.Successful() )
					{
						// Children are tried in list order, and the slot comes from
						// Source.Children. With children A, B and C, where A fails and B succeeds,
						// A is marked Failure, C is never evaluated and the stored slot is 1.
						_selectedChild = System.Array.IndexOf( Source.Children, child.Source );
						return true;
					}
					else
					{
						child.State = ConditionState.Failure;
					}
				}

				return false;
			}

			[VignetteGenerator( typeof( VignetteGeneratorDelegate ), typeof( FirstAvailableCondition ) )]
			static VignetteRuntimeNode Generate( VignetteNode node, VignetteRuntimeGraph runtimeGraph )
			{
				return new FirstAvailableConditionRuntime( node, runtimeGraph );
			}
		}
	}
}
