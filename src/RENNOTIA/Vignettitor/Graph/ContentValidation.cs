using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace RENNOTIA.Vignettitor.Graph
{
	/// <summary>
	/// Result of VignetteNode.Validate: the errors and warnings found, each with the offending
	/// object as context. Only errors make the content invalid.
	/// </summary>
	public class ContentValidation
	{
		public struct Message
		{
			public Object Context;
			public string Text;

			public override string ToString()
			{
				return Text;
			}
		}

		public readonly List<Message> Errors = new List<Message>();
		public readonly List<Message> Warnings = new List<Message>();

		public bool IsValid
		{
			get { return Errors.Count == 0; }
		}

		public void Error( Object context, string format, params object[] args )
		{
			Errors.Add( new Message { Context = context, Text = string.Format( format, args ) } );
		}

		public void Warning( Object context, string format, params object[] args )
		{
			Warnings.Add( new Message { Context = context, Text = string.Format( format, args ) } );
		}
	}
}
