/*
 * Keeps each device's interface and antenna lists sized to what the device supports. A change to
 * the country or the remote-antenna option rechecks every device in the model; otherwise only the
 * changed device options are rechecked. For each device, the interface list is resized first. Then
 * every interface's antenna list gets one shared antenna count, and any selected antenna that the
 * calculation helper no longer enables for that element is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions
{
	internal class SetInterfaceAndAntennaCount : IwlanTriggeredActionBase
	{
		private readonly IwlanConfigurators _configurator;

		public SetInterfaceAndAntennaCount(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, 
			IwlanConfigurators configurator) : base(serviceWrapper, modelInitializer)
		{
			_configurator = configurator;
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Country";
				yield return "NeedRcoax";
				yield return "Device";
			}
		}

		private void CheckDevice(IGraph model, UserSelectionConfiguratorOptionalString deviceOption)
		{
			var interfaceList = IwlanStructureHelper.GetInterfaceList(model, deviceOption);
			var interfaceCount = IwlanCalculationHelper.GetInterfaceCount(_configurator, model, deviceOption);
			UserSelectionConfiguratorListHelper.UpdateCount(model, interfaceList, interfaceCount, ModelInitializer);

			// The children are read after UpdateCount, so the loop sees the list at its new size.
			var interfaceElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList();
			// Computed once per device from the new interface count and applied to every
			// interface.
			var antennaCount = IwlanCalculationHelper.GetAntennaCount(_configurator, ServiceWrapper.ProductService, deviceOption,
				interfaceCount);
			foreach (var interfaceElement in interfaceElements)
			{
				var antennaList = IwlanStructureHelper.GetAntennaListOption(model, interfaceElement);
				UserSelectionConfiguratorListHelper.UpdateCount(model, antennaList, antennaCount, ModelInitializer);

				var antennaElements = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList);
				foreach (var antennaElement in antennaElements)
				{
					var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaElement);
					// Empty slots are skipped; only a selected antenna that is no longer enabled
					// at this position is cleared.
					if (antennaOption.HasValue &&
					    !IwlanCalculationHelper.IsAntennaEnabled(model, ServiceWrapper.ProductService, ServiceWrapper.RadioLicences,
						    deviceOption, antennaElement, antennaOption.Value))
					{
						antennaOption.ClearValue();
					}
				}
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			// Materialised so the set of devices is fixed before any list counts are updated.
			var devicesForCheck =
				GetDevicesForCheck(model, changedOptions.ToList()).ToList();

			foreach (var deviceOption in devicesForCheck)
			{
				CheckDevice(model, deviceOption);
			}
		}

		/// <summary>
		/// The changed options are taken as a list so both Any checks can read them.
		/// </summary>
		private static IEnumerable<UserSelectionConfiguratorOptionalString> GetDevicesForCheck(IGraph model,
			List<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			var countryChanged =
				changedOptions.Any(option => option.Name == "Country");

			var onlyRemoteOptionChanged =
			    changedOptions.Any(option => option.Name == "NeedRcoax");

			// Both branches return every Device node, because a country or remote-antenna change
			// can alter the limits of any device.
			if (countryChanged)
			{
				return model.Nodes.OfType<UserSelectionConfiguratorOptionalString>()
				.Where(option => option.Name == "Device");
			}

			if (onlyRemoteOptionChanged)
			{
                return model.Nodes.OfType<UserSelectionConfiguratorOptionalString>()
                .Where(option => option.Name == "Device");
            }
			// Otherwise the changed options are taken as the devices themselves; the cast throws
			// if any of them is not a UserSelectionConfiguratorOptionalString.
			return changedOptions.Cast<UserSelectionConfiguratorOptionalString>();

		}
	}
}
