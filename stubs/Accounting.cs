// Stand-in for the accounting program that the loader starts: prints its version and working folder.
using System;
using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]

class Accounting
{
    static void Main()
    {
        Console.WriteLine("Accounting " + Assembly.GetExecutingAssembly().GetName().Version + " in " + Environment.CurrentDirectory);
    }
}
