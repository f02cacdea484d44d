/*
 * Base for branch nodes with exactly two outputs: slot 0 for false and slot 1 for true.
 */
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.VignetteData;

namespace RENNOTIA.Vignettitor.Logic
{
	public abstract class BranchBoolNode : BranchNode
	{
		public const int FalseChild = 0;
		public const int TrueChild = 1;

		protected BranchBoolNode() : base()
		{ }

		public override OutputRule OutputRule
		{
			get { return OutputRule.Static( 2 ); }
		}
	}
}
