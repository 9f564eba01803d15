/*
 * Immutable description of a plug-in as a name, a DLL path and a type string, all set once by the
 * constructor.
 */
namespace Cyravex.Business.SelectionTool.Services.Editions
{
	public class PlugIn
	{
		public PlugIn(string name, string dllPath, string type)
		{
			Name = name;
			DllPath = dllPath;
			Type = type;
		}

		public string DllPath { get; }

		public string Name { get; }

		public string Type { get; }
	}
}
