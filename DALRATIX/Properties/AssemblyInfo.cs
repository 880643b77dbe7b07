// The service objects read this file version into ServiceObjectVersion and the text after "ver " in
// ServiceObjectDescription (four numbers); 1.12 as their [ServiceObject] attributes give it.
using System.Reflection;

[assembly: AssemblyFileVersion("1.12.0.0")]
