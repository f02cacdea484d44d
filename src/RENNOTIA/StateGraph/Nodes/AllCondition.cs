/*
 * A node that succeeds only when every child condition succeeds; it needs at least two conditional
 * children that lead to a single node. Its runtime checks the conditions in order and remembers
 * which child to follow on Enter.
 */
using RENNOTIA.Vignettitor;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.StateGraph.Nodes
{
	[NodeMenu("State/All Condition")]
	[NodeHelp("Returns success if all child conditions are successful. All child paths must lead to a single node.")]
	public class AllCondition : ConditionNode
	{
		public override OutputRule OutputRule => Vignettitor.VignetteData.OutputRule.Variable();
		protected override bool RequiresConditionalChildren => true;
		protected override bool RequireSinglePath => true;
		protected override int MinimumChildren => 2;

		public class AllConditionRuntime : ConditionRuntime
		{
			private int _selectedChild = -1;
			
			public AllConditionRuntime(VignetteNode node, VignetteRuntimeGraph runtimeGraph) : base(node, runtimeGraph)
			{
			}

			public override void Init(object input)
			{
				base.Init(input);
				// Reset on each Init so that selection starts from the first child; Successful
				// changes it only on a failure.
				_selectedChild = 0;
			}

			public override void Enter(object input)
			{
				State = ConditionState.Success;
				SelectChild(IsHardwired ? OverrideOutput : _selectedChild);
			}

			public override bool Successful()
			{
				if (IsHardwired)
				{
					return true;
				}

				// Stops at the first failure. For A passing, B failing, then C: A is marked
				// Success, _selectedChild becomes B's index in Source.Children, and C is never
				// evaluated.
				for (var i = 0; i < Conditions.Count; i++)
				{
					var condition = Conditions[i];
					if (!condition.Successful())
					{
						_selectedChild = System.Array.IndexOf(Source.Children, condition.Source);
						return false;
					}
					condition.State = ConditionState.Success;
				}

				return true;
			}

			[VignetteGenerator(typeof(VignetteGeneratorDelegate), typeof(AllCondition))]
			private static VignetteRuntimeNode Generate(VignetteNode node, VignetteRuntimeGraph runtimeGraph)
			{
				return new AllConditionRuntime((AllCondition) node, runtimeGraph);
			}
		}
	}
}
