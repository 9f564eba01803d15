/*
 * Finds the project group tied to a device by following that device's outgoing connection of type
 * "Sizer" to a Project.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;

namespace Cyravex.Business.SelectionTool.Specific.DriveTechnology
{
	public static class DriveTechnologyHelper
	{
		public static Project GetGroupForSizerDevices(ISolutionGraph solutionGraph, Device linkedSizerProjectDevice)
		{
			var sizerConnection = solutionGraph.GetDirectOutgoingConnections(linkedSizerProjectDevice,
				conn => conn.ConnectionType == "Sizer").FirstOrDefault();

			// Returns null when no such connection exists; when there are several, only the first
			// one found is used.
			return sizerConnection != null ? solutionGraph.GetIdentifiable<Project>(sizerConnection.Target.Id) : null;
		}
	}
}
