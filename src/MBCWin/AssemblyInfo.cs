using System.Reflection;

// The program's version, shown in About and compared with the update service's answer.
[assembly: AssemblyVersion("1.0.0.0")]
