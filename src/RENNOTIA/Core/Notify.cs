/*
 * A named logging channel: each warning or error is formatted, prefixed with the name in brackets,
 * and passed to Debug. The context overloads hand their object on, so the console can point at it.
 */
using UnityEngine;

namespace RENNOTIA.Core
{
    /// <summary>
    /// A named logging channel: messages are string.Format templates, written through Debug with
    /// the channel's name in front.
    /// </summary>
    public class Notify
    {
        private readonly string _name;

        public Notify(string name)
        {
            _name = name;
        }

        public void Warning(string format, params object[] args)
        {
            Debug.LogWarning(Format(format, args));
        }

        public void Warning(Object context, string format, params object[] args)
        {
            Debug.LogWarning(Format(format, args), context);
        }

        public void Error(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        public void Error(Object context, string format, params object[] args)
        {
            Debug.LogError(Format(format, args), context);
        }

        private string Format(string format, object[] args)
        {
            // With no args the template is used as it is, so literal braces don't throw; e.g.
            // Warning("x {0}") logs "[name] x {0}".
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            return "[" + _name + "] " + message;
        }
    }
}
