/*
 * Shared base for branch nodes that supplies the colour their views draw with and reports
 * lookahead support for any type.
 */
using RENNOTIA.Core;
using RENNOTIA.Vignettitor.Graph;
using RENNOTIA.Vignettitor.VignetteData;
using UnityEngine;

namespace RENNOTIA.Vignettitor.Logic
{
	public abstract class BranchNode : VignetteNode
	{
		public readonly static Color DrawColor = new Color( 0.867f, 0.494f, 0.42f );

		protected BranchNode() : base()
		{ }

		public override bool SupportsLookahead<T>()
		{
			return true; // Branch's path is always predictable
		}
	}
}
