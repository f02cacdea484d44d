using System.Collections.Generic;

namespace RENNOTIA.Core
{
    /// <summary>
    /// Hands out one Notify channel per name; GetInstance&lt;T&gt; names the channel after the type.
    /// </summary>
    public static class NotifyManager
    {
        private static readonly Dictionary<string, Notify> _channels = new Dictionary<string, Notify>();

        public static Notify GetInstance(string name)
        {
            if (!_channels.TryGetValue(name, out Notify notify))
            {
                notify = new Notify(name);
                _channels.Add(name, notify);
            }
            return notify;
        }

        public static Notify GetInstance<T>()
        {
            return GetInstance(typeof(T).Name);
        }
    }
}
