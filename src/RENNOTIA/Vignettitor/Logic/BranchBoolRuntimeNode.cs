/*
 * Runtime for two-way branches, where subclasses supply EvalConditional and EvalTargetChild maps
 * true to slot 1 and false to slot 0.
 */
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Logic;
using RENNOTIA.Vignettitor.Runtime;
using RENNOTIA.Vignettitor.VignetteData;
using UnityEngine;

namespace RENNOTIA.Vignettitor.Logic
{
	public abstract class BranchBoolRuntimeNode : BranchRuntimeNode
	{
		BranchBoolNode _source;

		protected abstract bool EvalConditional();

		protected BranchBoolRuntimeNode( BranchBoolNode node, VignetteRuntimeGraph runtimeGraph ) : base( node, runtimeGraph )
		{
			_source = node;
		}

		protected override int EvalTargetChild()
		{
			// The count is checked before the override, so a node without exactly two children
			// throws even when an override output is set.
			if ( _source.Children.Length != 2 )
			{
				throw new VignetteNodeException( _source, _runtime, string.Format( "The actual number of children ({0}) does not match the expected number of children ({1}).", _source.Children.Length, 2 ) );
			}

			if ( OverrideOutput >= 0 )
			{
				return OverrideOutput;
			}

			return EvalConditional() ? BranchBoolNode.TrueChild : BranchBoolNode.FalseChild;
		}
	}
}
