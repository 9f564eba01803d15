/*
 * Builds configurator parts for an existing device. CreateFactory picks the configurator factory
 * from the device's type, and CreateCore wraps a given factory in a UserSelectionConfiguratorCore.
 * That core is backed by a user selection service over the wrapper's global solution graph.
 * CreateCore needs a factory, which CreateFactory can supply.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication;
using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory
{
	public static class IdentFactoryHelper
	{
		/// <summary>
		/// Returns null when serviceWrapper is null. Otherwise it creates a
		/// LocalGraphUserSelectionService for the device and gives the same instance to both the
		/// persistence manager and the core.
		/// </summary>
		public static UserSelectionConfiguratorCore CreateCore(Device device, ServiceWrapper serviceWrapper,
		                                                       IUserSelectionConfiguratorFactory userSelectionConfiguratorFactory)
		{
			if(serviceWrapper == null)
				return null;

			CommonModelInitializer initializer = new CommonModelInitializer(serviceWrapper.ProductService);
			var userSelectionService = new LocalGraphUserSelectionService(serviceWrapper.GlobalSolutionGraph, serviceWrapper.ProductService, device);
			return new UserSelectionConfiguratorCore(
				new IdentPersistenceManagerWithActions(serviceWrapper.Logger, device, userSelectionService),
				serviceWrapper.ChangeTrackingService, userSelectionConfiguratorFactory,
				initializer, serviceWrapper.TextAppComponent, serviceWrapper.CommercialService,
				serviceWrapper.WaitingPopUpService, serviceWrapper.LocaleAppComponent,
				serviceWrapper.DialogService, userSelectionService);
		}

		/// <summary>
		/// device must not be null, because its DeviceTypeId is read directly. Three RFID-related
		/// types share RfidConfiguratorFactory; any type not listed, code reading systems included,
		/// falls to CodeReaderConfiguratorFactory.
		/// </summary>
		public static IUserSelectionConfiguratorFactory CreateFactory(Device device, ServiceWrapper serviceWrapper)
		{
			switch(device.DeviceTypeId)
			{
				case DeviceTypes.IdentificationSystems.IdentCommunication:
					return new IdentCommunicationFactory(serviceWrapper, serviceWrapper.GlobalSolutionGraph, device);
				case DeviceTypes.IdentificationSystems.RfidSystems:
				case DeviceTypes.IdentificationSystems.IdentTransponder:
				case DeviceTypes.IdentificationSystems.HandheldSystems:
					return new RfidConfiguratorFactory(
						serviceWrapper, serviceWrapper.GlobalSolutionGraph, device);
				default:
					return new CodeReaderConfiguratorFactory(serviceWrapper, serviceWrapper.GlobalSolutionGraph, device);
			}
		}
	}
}
