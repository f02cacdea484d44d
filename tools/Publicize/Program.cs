using System;
using Mono.Cecil;

// Usage: Publicize <input.dll> <output.dll>
// Makes every type, field and method public, except protected and protected internal methods,
// which must stay as they are so that overrides in the game still match.
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: Publicize <input.dll> <output.dll>");
            return 2;
        }
        var module = ModuleDefinition.ReadModule(args[0]);
        foreach (var type in module.GetTypes())
        {
            if (type.IsNested)
                type.IsNestedPublic = true;
            else
                type.IsPublic = true;
            foreach (var field in type.Fields)
                field.IsPublic = true;
            foreach (var method in type.Methods)
            {
                if (method.IsFamily || method.IsFamilyOrAssembly)
                    continue;
                method.IsPublic = true;
            }
        }
        module.Write(args[1]);
        return 0;
    }
}
