using System;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>
    /// Starts one example by name: Examples.exe NAME args... runs the static Run(string[]) of the
    /// class Examples.NAME (one file per example beside this one).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var namen = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Namespace == "Examples" && t.GetMethod("Run", BindingFlags.Public | BindingFlags.Static) != null)
                .ToDictionary(t => t.Name, StringComparer.OrdinalIgnoreCase);
            if (args.Length == 0 || !namen.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("Examples.exe NAME args...   NAME: " + string.Join(", ", namen.Keys.OrderBy(n => n)));
                return 2;
            }
            try
            {
                namen[args[0]].GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return 1;
            }
        }
    }
}
