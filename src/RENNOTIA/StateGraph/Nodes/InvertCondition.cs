/*
 * Condition that succeeds when its first child does not, and whose validation requires condition
 * children.
 */
using RENNOTIA.Vignettitor.Runtime;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.StateGraph.Nodes
{
	[NodeMenu( "State/Invert Condition" ), NodeHelp( "Inverts the result of its child node." )]
	public class InvertCondition : ConditionNode
	{
		protected override bool RequiresConditionalChildren
		{
			get { return true; }
		}

		public class InvertConditionRuntime : ConditionRuntime
		{
			public InvertConditionRuntime( VignetteNode node, VignetteRuntimeGraph runtimeGraph ) : base ( node, runtimeGraph )
			{ }

			public override bool Successful()
			{
				// A hardwired node reports success without asking its child. Otherwise the child's
				// result is negated, so a failing child makes this node succeed.
				return IsHardwired || !FirstChild.Successful(); // Inversion
			}

			[VignetteGenerator( typeof( VignetteGeneratorDelegate ), typeof( InvertCondition ) )]
			static VignetteRuntimeNode Generate( VignetteNode node, VignetteRuntimeGraph runtimeGraph )
			{
				return new InvertConditionRuntime( node, runtimeGraph );
			}
		}
	}
}
