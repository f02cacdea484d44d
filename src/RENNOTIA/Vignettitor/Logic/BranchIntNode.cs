/*
 * Base for branch nodes with one output per integer check, plus an optional trailing default
 * output.
 */
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.VignetteData;
using UnityEngine;

namespace RENNOTIA.Vignettitor.Logic
{
	public abstract class BranchIntNode : BranchNode
	{
		[SerializeField]
		protected BranchIntExpression[] _checks;

		protected BranchIntNode() : base() { }

		public BranchIntExpression[] Checks
		{
			get { return _checks; }
		}

		public override OutputRule OutputRule
		{
			get
			{
				return OutputRule.Variable();
			}
		}

		public override bool ValidateChildrenCount()
		{
			// For example, three checks allow three children, or four when the last child is the
			// default.
			return _checks.SafeLength() == Children.SafeLength() ||
				( _checks.SafeLength() + 1 ) == Children.SafeLength(); // +1 for default node
		}
	}
}
