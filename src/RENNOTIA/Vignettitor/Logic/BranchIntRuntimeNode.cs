/*
 * Runtime for integer branches, where subclasses supply the value. EvalTargetChild returns the
 * slot of the first check the value satisfies, otherwise the default slot if there is one,
 * otherwise -1.
 */
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Logic;
using RENNOTIA.Vignettitor.Runtime;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.Vignettitor.Logic
{
	public abstract class BranchIntRuntimeNode : BranchRuntimeNode
	{
		BranchIntNode _source;

		protected abstract int EvalConditional();

		protected BranchIntRuntimeNode( BranchIntNode node, VignetteRuntimeGraph runtimeGraph ) : base( node, runtimeGraph )
		{
			_source = node;
		}

		protected override int EvalTargetChild()
		{
			if ( _source.Children.Length < 1 )
			{
				throw new VignetteNodeException( _source, _runtime, "Must have, at least 1 child node" );
			}

			if ( OverrideOutput >= 0 )
			{
				return OverrideOutput;
			}

			// The value is computed before the child count is validated, and an override output
			// skips both steps.
			int value = EvalConditional();

			if ( _source.Checks.Length != _source.Children.Length && _source.Checks.Length + 1 != _source.Children.Length )
			{
				throw new VignetteNodeException( _source, _runtime, string.Format( "The actual number of children ({0}) does not match the expected number of children ({1}).", _source.Children.Length, _source.Checks.Length + " or " + ( _source.Checks.Length + 1 ) ) );
			}

			for ( int i = 0; i < _source.Checks.Length; i++ )
			{
				if ( _source.Checks[i].Eval( value ) )
				{
					return i;
				}
			}

			// With checks "value < 10" and "value < 20" and three children, 15 gives slot 1 and 25
			// falls through to default slot 2. With only two children, 25 gives -1.
			if ( _source.Checks.Length + 1 == _source.Children.Length ) // Final node is default node
			{
				return _source.Checks.Length;
			}

			return -1;
		}
	}
}
