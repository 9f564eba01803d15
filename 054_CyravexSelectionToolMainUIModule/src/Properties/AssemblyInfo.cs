using System.Reflection;

// The window title, the desktop shortcut and the splash screen read the title; settings and saved
// files carry the version.
[assembly: AssemblyTitle("Selection Tool")]
[assembly: AssemblyProduct("Selection Tool")]
[assembly: AssemblyCopyright("Copyright ©  2017")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
