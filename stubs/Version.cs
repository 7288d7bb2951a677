// Stand-in for the Produire runtime: the version of each stand-in library; V01 marks those at 0.1.0.0.
using System.Reflection;

#if V01
[assembly: AssemblyVersion( "0.1.0.0" )]
#else
[assembly: AssemblyVersion( "1.0.0.0" )]
#endif
