/*
 * Holds a group name, an antenna group name and a list of filter ids, storing the caller's list
 * reference as given.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Model
{
	public class RadioLicenceObject
	{
		public RadioLicenceObject(string groupName, string antennaGroupName, List<int> filterIds)
		{
			GroupName = groupName;
			AntennaGroupName = antennaGroupName;
			FilterIds = filterIds;
		}

		public string AntennaGroupName { get; set; }

		public List<int> FilterIds { get; set; }

		public string GroupName { get; set; }
	}
}
