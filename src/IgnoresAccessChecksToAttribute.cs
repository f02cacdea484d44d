// Lets the runtime allow the game's use of Json.NET internals (compiled against a publicized copy).
[assembly: System.Runtime.CompilerServices.IgnoresAccessChecksTo("Newtonsoft.Json")]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class IgnoresAccessChecksToAttribute : Attribute
    {
        public IgnoresAccessChecksToAttribute(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        public string AssemblyName { get; }
    }
}
