/*
 * Decides whether an IPC MLFB passes the invalid-option tables for a software controller, and
 * lists the IPC device types compatible with a controller. Each check method picks a failsafe or
 * standard Mapping, looks up the device type and passes that type's rule list to IsIpcMlfbValid.
 * GetCompatibleIpcs filters the available IPC device types by a boolean article property, which is
 * chosen by whether the controller is failsafe.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.Business.SelectionTool.Specific.IPC
{
	public static class InvalidIpcMlfbsForSoftwareControllerHelper
	{
	    public static bool CheckIpcMlfbIsValidForFailsafeSoftwareController(IProductService productService, string ipcDeviceType, string ipcMlfb)
        {
            // Empty inputs, and device types that are missing from the mapping, are reported as
            // invalid.
            if (string.IsNullOrEmpty(ipcDeviceType) || string.IsNullOrEmpty(ipcMlfb))
            {
                return false;
            }

            var invalidForControllerDict = InvalidIpcOptionsFailsafeSoftwareController.Mapping;
            if (invalidForControllerDict.ContainsKey(ipcDeviceType))
            {
                return IsIpcMlfbValid(ipcMlfb, invalidForControllerDict[ipcDeviceType]);                
            }

            return false;
        }

        public static bool CheckIpcMlfbIsValidForStandardSoftwareController(IProductService productService, string ipcDeviceType, string ipcMlfb)
	    {
			if (string.IsNullOrEmpty(ipcDeviceType) || string.IsNullOrEmpty(ipcMlfb))
			{
				return false;
			}

            var invalidForControllerDict = InvalidIpcOptionsSoftwareController.Mapping;
		    if (invalidForControllerDict.ContainsKey(ipcDeviceType))
		    {
			    return IsIpcMlfbValid(ipcMlfb, invalidForControllerDict[ipcDeviceType]);
		    }

		    return false;
		}

        public static IEnumerable<string> GetCompatibleIpcs(IProductService productService, string softwareControllerMlfb)
        {            
            // Membership of the controller in the "Failsafe" article group selects which
            // compatibility property is tested.
            return GetCompatibleIpcs(productService, IsFailsafe(productService, softwareControllerMlfb));
        }

		public static IEnumerable<string>  GetCompatibleIpcs(IProductService productService, bool failsafe)
        {
			var ipcs = productService.GetDeviceTypes(new DeviceFamily("Ipc"), EditionsFilterMode.AllowOnlyAvailableDeviceTypes);
			if (failsafe)
			{
                return ipcs.Select(ipc => new { ipc, property = productService.GetArticlePropertyValue(ipc.Name, "CompatibleWithFailsafeSoftwareController") })
                    .Where(a => a.property.AsBool())
                    .Select(a => a.ipc.Name).ToList();
			}
			else
			{
                return ipcs.Select(ipc => new { ipc, property = productService.GetArticlePropertyValue(ipc.Name, "CompatibleWithSoftwareController") })
                    .Where(a => a.property.AsBool())
                    .Select(a => a.ipc.Name).ToList();
            }
        }

		static bool IsFailsafe(IProductService productService, string mlfb)
        {
			return productService.IsMemberOfArticleGroup(mlfb, "Failsafe");
        }

		/// <summary>
		/// Each dictionary is one rule that maps 1-based positions to forbidden single characters,
		/// and a rule rejects the string only when every listed position holds a forbidden
		/// character. The string must be at least as long as the highest position, or indexing
		/// throws.
		/// </summary>
		static bool IsIpcMlfbValid(string mlfb, IEnumerable<Dictionary<int, List<string>>> invalidMlfbs)
		{			
			foreach (var invalidMlfb in invalidMlfbs)
			{
				var invalidMlfbKeys = invalidMlfb.Keys;
				// A rule with no keys ends the loop with true, so the rules after it are never
				// checked.
				if (!invalidMlfbKeys.Any())
				{
					return true;
				}

				//exactly one element
				if (invalidMlfbKeys.Count == 1)
				{
					var pos = invalidMlfbKeys.FirstOrDefault();
					var invalidValues = invalidMlfb[pos];
					var c = mlfb[pos - 1].ToString(CultureInfo.InvariantCulture);
					if(!invalidValues.Contains(c)) continue;

					return false;
				}

				// For example, with the rule {15: "0", 16: "A","B","C"}, "0" at position 15 plus
				// "B" at position 16 yields all false and so rejects the string, while "0" plus
				// "D" adds a true and lets this rule pass.
				var booleanList = new List<bool>();
				foreach (var invalidMlfbKey in invalidMlfbKeys)
				{
					var invalidValues = invalidMlfb[invalidMlfbKey];
					var c = mlfb[invalidMlfbKey - 1].ToString(CultureInfo.InvariantCulture);
					if (invalidValues.Contains(c))
					{
						booleanList.Add(false);
						continue;
					}

					booleanList.Add(true);
				}

				if(booleanList.All(item => item == false)) return false;
			}

		    return true;
		}
	}
}
