// Example for 009 InstallUtilDLL: stands in for the installer's custom-action host. Like the host, it
// creates the named class of the library, calls the named public method with the string arguments from
// the command line (the installer's properties) and prints what the method returns.
//   InstallUtilExample.exe <Class> <Method> [arguments...]
// e.g. InstallUtilExample.exe ApplyPatchXML PatchUp Settings.xml /target /source Yes 1.2
using System;
using System.Linq;
using System.Reflection;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: InstallUtilExample.exe <Class> <Method> [arguments...]");
            return 2;
        }
        Type type = typeof(InstallUtilDLL.ApplyPatchXML).Assembly.GetType("InstallUtilDLL." + args[0], true);
        string[] values = args.Skip(2).ToArray();
        MethodInfo method = type.GetMethods().First(m => m.Name == args[1] && m.GetParameters().Length == values.Length);
        object[] parameters = method.GetParameters()
            .Select((p, i) => Convert.ChangeType(values[i], p.ParameterType)).ToArray();
        object result = method.Invoke(Activator.CreateInstance(type), parameters);
        Console.WriteLine(method.ReturnType == typeof(void) ? "done" : result ?? "(null)");
        return 0;
    }
}
