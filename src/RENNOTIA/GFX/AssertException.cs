/*
 * Exception whose message is formatted from a template and arguments.
 */
using System;

namespace RENNOTIA.GFX
{
    public class AssertException : Exception
    {

        /// <summary>
        /// Placeholders beyond the supplied args make string.Format throw FormatException.
        /// </summary>
        public AssertException(string message, params object[] args)
            : base(string.Format(message, args))
        {
        }

    }

}
