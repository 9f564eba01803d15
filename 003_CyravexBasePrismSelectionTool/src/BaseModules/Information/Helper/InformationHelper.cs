using System;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Information.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Views;
using Cyravex.Business.Services;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Helper
{
	/// <summary>
	/// Static entry points that open the information popup for an article or a device type, either
	/// read-only or with a select button.
	/// </summary>
	public static class InformationHelper
	{
		/// <summary>
		/// Builds an article catalog item whose display text comes from the product service in the
		/// current UI culture, so the popup title follows the active language.
		/// </summary>
		private static CatalogItem CreateArticleCatalogItem(string mlfb)
		{
			var culture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
			var idText = ServiceLocator.Current.GetInstance<IBaseProductService>().GetIdText(mlfb, culture);
			return new CatalogItem(mlfb, idText, "A", "Article", null);
		}

		private static CatalogItem CreateDeviceTypeCatalogItem(string deviceTypeId)
		{
			var culture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
			var idText = ServiceLocator.Current.GetInstance<IBaseProductService>().GetIdText(deviceTypeId, culture);
			// Device types carry no "A" marker, so the third argument is null, unlike article
			// items.
			return new CatalogItem(deviceTypeId, idText, null, "DeviceType", null);
		}

		/// <summary>
		/// Shows a popup with all information about the article
		/// </summary>
		/// <param name="mlfb">mlfb article number of the article</param>
		public static void ShowArticlePopup(string mlfb)
		{
			// An empty article number is rejected as well as null, both with
			// ArgumentNullException.
			if (string.IsNullOrEmpty(mlfb)) { throw new ArgumentNullException("mlfb"); }

			ShowCatalogItemPopup(CreateArticleCatalogItem(mlfb));
		}

		/// <summary>
		/// Shows a popup with all information about the article and display a "select" button
		/// </summary>
		/// <param name="mlfb">mlfb article number of the article</param>
		/// <returns>Returns true the item was added (user has clicked on the button select)</returns>
		public static bool ShowArticlePopupWithSelection(string mlfb)
		{
			if (string.IsNullOrEmpty(mlfb)) { throw new ArgumentNullException("mlfb"); }

			return ShowCatalogItemPopupWithSelection(CreateArticleCatalogItem(mlfb));
		}

		/// <summary>
		/// Shows a popup with all information about the catalog item
		/// </summary>
		/// <param name="catalogItem">Catalog item to show the info</param>
		public static void ShowCatalogItemPopup(CatalogItem catalogItem)
		{
			if (null == catalogItem) { throw new ArgumentNullException("catalogItem"); }
			
			// False hides the select button; the popup result is ignored here.
			var viewModel = new InformationViewModel(catalogItem, false);
			ServiceLocator.Current.GetInstance<IPopupService>().ShowModal<InformationView>(viewModel);
			// Dispose runs only after ShowModal returns, so the view model lives for the whole
			// modal session. If ShowModal throws, it is not disposed.
			viewModel.Dispose();
		}

		/// <summary>
		/// Shows a popup with all information about the catalog item and display a "select" button
		/// </summary>
		/// <param name="catalogItem">Catalog item to show the info and to select</param>
		/// <returns>Returns true the item was added (user has clicked on the button select)</returns>
		public static bool ShowCatalogItemPopupWithSelection(CatalogItem catalogItem)
		{
			if (null == catalogItem) { throw new ArgumentNullException("catalogItem"); }

			var viewModel = new InformationViewModel(catalogItem, true);
			var popupResult = ServiceLocator.Current.GetInstance<IPopupService>().ShowModal<InformationView>(viewModel);
			viewModel.Dispose();

			// Both Ok and Selected count as a selection; any other close state, such as cancel,
			// returns false.
			return popupResult.ResultState == PopupCloseStates.Ok || popupResult.ResultState == PopupCloseStates.Selected || popupResult.ResultState == PopupCloseStates.Accept;
		}

		/// <summary>
		/// Shows a popup with all information about the device type
		/// </summary>
		/// <param name="deviceTypeId">Device type to show the info</param>
		public static void ShowDeviceTypePopup(string deviceTypeId)
		{
			// An empty device type id is rejected as well as null, both with
			// ArgumentNullException.
			if (string.IsNullOrEmpty(deviceTypeId)) { throw new ArgumentNullException("deviceTypeId"); }

			ShowCatalogItemPopup(CreateDeviceTypeCatalogItem(deviceTypeId));
		}

		/// <summary>
		/// Shows a popup with all information about the device type and display a "select" button
		/// </summary>
		/// <param name="deviceTypeId">Device type to show the info and to select</param>
		/// <returns>Returns true the item was added (user has clicked on the button select)</returns>
		public static bool ShowDeviceTypePopupWithSelection(string deviceTypeId)
		{
			if (string.IsNullOrEmpty(deviceTypeId)) { throw new ArgumentNullException("deviceTypeId"); }

			return ShowCatalogItemPopupWithSelection(CreateDeviceTypeCatalogItem(deviceTypeId));
		}
	}
}
