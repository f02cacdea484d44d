/*
 * Comparison rules used by branch nodes. A style picks how a value is compared against Primary,
 * and also against Secondary for ranges. ToString gives the matching text that node views show.
 * The int and float subclasses are concrete types marked Serializable.
 */
using System;
using UnityEngine;
using RENNOTIA.Core;

namespace RENNOTIA.Vignettitor.Logic
{
	[System.Serializable]
	public class BranchIntExpression : BranchExpression<int> { }

	[System.Serializable]
	public class BranchFloatExpression : BranchExpression<float> { }

	public abstract class BranchExpression<T> where T : IComparable
	{
		protected static Notify Log = NotifyManager.GetInstance( "Vignettitor" );

		public CompareStyle Style;
		public T Primary;
		public T Secondary;

		protected BranchExpression() { }

		public bool Eval( T value )
		{
			switch ( Style )
			{
			case CompareStyle.Equals:
				return value.CompareTo( Primary ) == 0;
			case CompareStyle.Greater:
				return value.CompareTo( Primary ) > 0;
			case CompareStyle.GreaterOrEqual:
				return value.CompareTo( Primary ) >= 0;
			case CompareStyle.Less:
				return value.CompareTo( Primary ) < 0;
			case CompareStyle.LessOrEqual:
				return value.CompareTo( Primary ) <= 0;
			case CompareStyle.Between:
				// Between excludes both ends and BetweenInclusive includes them, so with Primary 2
				// and Secondary 5 the value 5 passes only the inclusive style. For int values, a
				// Primary above Secondary makes both range styles false for every value.
				return value.CompareTo( Primary ) > 0 &&
					   value.CompareTo( Secondary ) < 0;
			case CompareStyle.BetweenInclusive:
				return value.CompareTo( Primary ) >= 0 &&
						value.CompareTo( Secondary ) <= 0;
			default:
				// An unknown style throws here, while ToString returns an empty string for the
				// same style.
				throw new ArgumentOutOfRangeException();
			}
		}

		public override string ToString()
		{
			switch ( Style )
			{
			case CompareStyle.Equals:
				return string.Format( "value = {0}", Primary );
			case CompareStyle.Greater:
				return string.Format( "value > {0}", Primary );
			case CompareStyle.GreaterOrEqual:
				return string.Format( "value >= {0}", Primary );
			case CompareStyle.Less:
				return string.Format( "value < {0}", Primary );
			case CompareStyle.LessOrEqual:
				return string.Format( "value <= {0}", Primary );
			case CompareStyle.Between:
				return string.Format( "{0} < value < {1}", Primary, Secondary );
			case CompareStyle.BetweenInclusive:
				return string.Format( "{0} <= value <= {1}", Primary, Secondary );
			default:
				return string.Empty;
			}
		}
	}
}
