using System.Xml.Linq;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Program.Solution
{
	public partial class SolutionGraphAppComponent
	{
		/// <summary>
		/// The counterpart of <see cref="Deserialize"/>: the solution graph the program edits as XML.
		/// </summary>
		public XElement Serialize(string key)
		{
			return GraphXmlSerializer.Serialize(this._graph);
		}
	}
}
