using System;

namespace RENNOTIA.Vignettitor.VignetteData
{
	/// <summary>
	/// How many outputs a node has: Static(n) exactly n, Variable() any number.
	/// </summary>
	public class OutputRule
	{
		private OutputRule( int count )
		{
			Count = count;
		}

		/// <summary>
		/// The fixed number of outputs, or -1 when variable.
		/// </summary>
		public int Count { get; private set; }

		public bool IsVariable
		{
			get { return Count < 0; }
		}

		public static OutputRule Static( int value )
		{
			if ( value < 0 )
			{
				throw new ArgumentOutOfRangeException( "value" );
			}
			return new OutputRule( value );
		}

		public static OutputRule Variable()
		{
			return new OutputRule( -1 );
		}

		public bool Accepts( int outputs )
		{
			return IsVariable || outputs == Count;
		}

		public override string ToString()
		{
			return IsVariable ? "any number" : Count.ToString();
		}
	}
}
