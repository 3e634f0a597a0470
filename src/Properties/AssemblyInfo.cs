using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Deadweed")]

[assembly: AssemblyDescription("DEADWEED © 2011 Jane Doe http://www.studio.example")]

[assembly: AssemblyConfiguration("")]

[assembly: AssemblyCompany("examplestudio")]

[assembly: AssemblyProduct("Deadweed")]

[assembly: AssemblyCopyright("Copyright ©  2011")]

[assembly: AssemblyTrademark("")]

[assembly: AssemblyCulture("")]

[assembly: ComVisible(false)]

[assembly: Guid("31e20634-9cb0-4a41-a473-109a25b6ca52")]

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
