/*
 * Declares a product-specific service that returns the assistant mlfb configurations for a given
 * device type, and a dictionary that maps strings to lists of radio licence objects.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IPC;

namespace Cyravex.Business.SelectionTool.Specific.Services
{
	public interface IProductSpecificService
	{
		IEnumerable<MlfbConfiguration> GetAssistentMlfbConfiguration(DeviceType deviceType);
		Dictionary<string, List<RadioLicenceObject>> GetRadioLicenceDictionary();
	}
}
