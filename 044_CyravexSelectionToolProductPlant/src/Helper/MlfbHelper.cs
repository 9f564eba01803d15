/*
 * Narrows sets of article numbers to those that fit a device type, a network type, a failsafe
 * choice or a required address space. Every check is a query to the ServiceWrapper.
 * GetAvailableIms takes the "Interfacemodule" article group of a device type and passes it through
 * the network filter. The filters take and return sequences, so calls can be chained. They are all
 * lazy: nothing is queried until the result is enumerated, and each new enumeration queries the
 * service again.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.Helper
{
	internal static class MlfbHelper
	{
		public static IEnumerable<string> GetAvailableIms(IGraph model, ServiceWrapper service, string deviceType, string networkType)
		{
			var ids = service.GetArticleGroupMembers(deviceType, "Interfacemodule");
			return FilterByNetworkType(service, ids, networkType);
		}

		public static IEnumerable<string> FilterByNetworkType(ServiceWrapper service, IEnumerable<string> mlfbs, string networkType)
		{
			return mlfbs.Where(mlfb => service.SupportsNetworkType(mlfb, networkType));
		}

		public static IEnumerable<string> FilterByFailsafe(ServiceWrapper service, IEnumerable<string> mlfbs, bool shouldHaveFailsafe)
		{
			// An article is kept when its membership in the "Failsafe" group equals
			// shouldHaveFailsafe, so passing false keeps only non-members.
			return mlfbs.Where(mlfb => shouldHaveFailsafe == service.IsMemberOfArticleGroup(mlfb, "Failsafe"));
		}

		public static IEnumerable<string> FilterByAddressSpace(ServiceWrapper service, IEnumerable<string> mlfbs, string deviceType, AddressSpacePair requiredAddressSpace)
		{
			foreach (var mlfb in mlfbs)
			{
				var maxSpaceInput = DatabasePropertiesHelper.GetMaxAdressSpaceInputByte(service, deviceType, mlfb);
				var maxSpaceOutput = DatabasePropertiesHelper.GetMaxAdressSpaceOutputByte(service, deviceType, mlfb);

				var addressSpaceCpu = GetAddressSpaceCpu(service, mlfb, deviceType);

				// The article's own space is added to the required space before comparing with the
				// maximum. For example, required input 100 plus own input 32 against a maximum of
				// 128 gives 132 > 128, so the article is dropped. A total exactly equal to the
				// maximum still passes.
				var exceedSpaceInput = requiredAddressSpace.Input + addressSpaceCpu.Input > maxSpaceInput;
				var exceedSpaceOutput = requiredAddressSpace.Output + addressSpaceCpu.Output > maxSpaceOutput;
				if (!exceedSpaceInput && !exceedSpaceOutput)
					yield return mlfb;
			}
		}

		/// <summary>
		/// Treats the article as a Module and adds its analog and digital address space, keeping
		/// input and output apart.
		/// </summary>
		private static AddressSpacePair GetAddressSpaceCpu(ServiceWrapper service, string mlfb, string deviceType)
		{
			var module = new Module(mlfb);
			var addressSpaceAnInput = service.CalculateAdressSpaceAnalogInput(module, deviceType);
			var addressSpaceAnOutput = service.CalculateAdressSpaceAnalogOutput(module, deviceType);
			var addressSpaceDigInput = service.CalculateAdressSpaceDigitalInput(module, deviceType);
			var addressSpaceDigOutput = service.CalculateAdressSpaceDigitalOutput(module, deviceType);
			var sumInput = addressSpaceAnInput + addressSpaceDigInput;
			var sumOutput = addressSpaceAnOutput + addressSpaceDigOutput;
			return new AddressSpacePair(sumInput, sumOutput);
		}
	}
}
