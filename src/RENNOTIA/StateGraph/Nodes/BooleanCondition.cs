/*
 * A node whose condition succeeds only when its Bool field is true and the base condition also
 * succeeds.
 */
using RENNOTIA.Vignettitor;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.StateGraph.Nodes
{
	[NodeMenu("State/Boolean")]
	[NodeHelp("This Node will always return the value of the boolean set.")]
	public class BooleanCondition : ConditionNode
	{
		public bool Bool;

		public class BooleanConditionRuntime : ConditionRuntime
		{
			private readonly BooleanCondition _source;
			
			public BooleanConditionRuntime(BooleanCondition node, VignetteRuntimeGraph runtimeGraph) :
				base(node, runtimeGraph)
			{
				_source = node;
			}

			public override bool Successful()
			{
				// && short-circuits, so when Bool is false, base.Successful is never called and
				// the result is false.
				return _source.Bool && base.Successful();
			}
			
			[VignetteGenerator(typeof(VignetteGeneratorDelegate), typeof(BooleanCondition))]
			private static VignetteRuntimeNode Generate(VignetteNode node, VignetteRuntimeGraph runtimeGraph)
			{
				return new BooleanConditionRuntime((BooleanCondition) node, runtimeGraph);
			}
		}
	}
}
