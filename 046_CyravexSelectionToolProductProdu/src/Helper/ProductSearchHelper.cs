/*
 * Creates a device in the current project from a search hit, records statistics about it, and
 * opens the support search page for an article number or free text. InternalCreateDevice first
 * decides whether the article number goes into the create command. It then always logs
 * DeviceCreated, and logs ArticleSelected only if an article was passed. The services and the
 * current project all come from the ProductSearchCore handed in.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Product.ProductSearch.ValueObjects;

namespace Cyravex.SelectionTool.Product.ProductSearch.Helper
{
	internal class ProductSearchHelper
	{
		/// <summary>
		/// Returns without creating or recording anything when deviceType is null or no project is
		/// open.
		/// </summary>
		public static void InternalCreateDevice(DeviceType deviceType, string articleMlfb, ProductSearchCore productSearchCore)
		{
			if (deviceType == null || productSearchCore.CurrentProject == null)
			{
				return;
			}

			var productService = productSearchCore.ProductService;
			// The article number is passed only when the Mlfb search service says the type needs
			// it, IpcHelper.IsIpc accepts the type name, the id is "CableAndPlug", the article
			// belongs to the MoldedCaseCircuitBreakers3Va device type, or the type uses a rack
			// factory. Otherwise null is passed and the device is built from the type name alone.
			var deviceMlfb = productSearchCore.MlfbSearchService.DeviceNeedsArticleForCreation(deviceType)
							 || IpcHelper.IsIpc(productSearchCore.ProductService, deviceType.Name)
							 || deviceType.Id == "CableAndPlug" ||
							 productService.IsMemberOfDeviceType(articleMlfb, "MoldedCaseCircuitBreakers3Va")
							 || UsesWithRackDeviceFactory(deviceType)
				? articleMlfb
				: null;

			var createdDevice = CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(productSearchCore.ProductService, productSearchCore.CurrentProject,
				deviceType.Name, deviceMlfb);

			// A null result means the command created nothing, so no statistics are sent.
			if (null == createdDevice)
			{
				return;
			}

			var values = new Dictionary<string, string>
			{
				{"DeviceTypeId", createdDevice.DeviceTypeId},
				{"Source", "Search"}
			};

			productSearchCore.StatisticsService.RecordAsync(StatisticsEventIds.DeviceCreated, values);

			// For a type matching none of the rules above, deviceMlfb is null and only
			// DeviceCreated is logged.
			if (string.IsNullOrEmpty(deviceMlfb))
			{
				return;
			}

			// A new dictionary is built so the one already handed to the first RecordAsync call is
			// not changed.
			values = new Dictionary<string, string>
			{
				{"Mlfb", deviceMlfb},
				{"DeviceTypeId", createdDevice.DeviceTypeId},
				{"Source", "Search"}
			};
			productSearchCore.StatisticsService.RecordAsync(StatisticsEventIds.ArticleSelected, values);
		}

		/// <summary>
		/// True when the type name is in the WithRack factory list or among all Scalance type names
		/// from IndustrialCommunication.
		/// </summary>
		private static bool UsesWithRackDeviceFactory(DeviceType deviceType)
		{
			if (DeviceProperties.DeviceFactoryTypes.WithRack.Contains(deviceType.Name))
			{
				return true;
			}

			if (DeviceTypes.IndustrialCommunication.GetAllScalance().Contains(deviceType.Name))
			{
				return true;
			}

			return false;
		}

		public static void OnOpenSearchResultInIndustryMallExecute(string mlfb, ProductSearchCore productSearchCore)
		{
			// Passes the article number untrimmed, together with the current UI culture.
			productSearchCore.CommercialService.OpenSupportSearchUrl(mlfb, productSearchCore.LocaleAppComponent.CurrentCulture);
		}

		public static void OnOpenSupportUrlForSearchTextExecute(string searchText, ILocaleAppComponent localeAppComponent,
			ICommercialService commercialService)
		{
			// Trims the free search text before opening the support search.
			commercialService.OpenSupportSearchUrl(searchText.Trim(), localeAppComponent.CurrentCulture);
		}
	}
}
