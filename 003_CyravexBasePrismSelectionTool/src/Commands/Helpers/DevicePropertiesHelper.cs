using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Helpers
{
	public static class DevicePropertiesHelper
	{
		/// <summary>
		/// Resolved once when the class is initialized, so the locator must be ready before its
		/// first use.
		/// </summary>
		private static readonly IProductService
			ProductService = ServiceLocator.Current.GetInstance<IProductService>();

		private static void SetFailsafeProperty(string articleMlfb, IDeviceFactory factory)
		{
			if (ProductService.IsMemberOfArticleGroup(articleMlfb, "Failsafe"))
			{
				SetFailsafeProperty(factory);
			}
		}
		
		/// <summary>
		/// removed Failsafe="Standard"
		/// </summary>
		public static void SetFailsafeProperty(IDeviceFactory factory)
		{
			factory.SetDeviceProperty("Failsafe", "StandardAndFailsafe");
		}
		

		/// <summary>
		///     since Project-Version 11.1.22 we save all production-Information about the device (articles, cables, ...) into the
		///     device. To realize that we need more information about the article than just the Mlfb. These information come from
		///     the Info-Productrange.
		/// </summary>
		/// <remarks>
		///     Circular reference
		///     DeviceFactory depends on DevicePropertiesHelper -> SetDeviceProperties
		/// </remarks>
		public static void SetDeviceProperties(string articleMlfb, IDeviceFactory factory)
		{
			SetFailsafeProperty(articleMlfb, factory);
			SetSiplusProperty(articleMlfb, factory);
			SetSiplusRailProperty(articleMlfb, factory);
			SetHighlyAvailable(articleMlfb, factory);
		}

		private static void SetHighlyAvailable(string articleMlfb, IDeviceFactory factory)
		{
			// The "HighAvailability" value must be true before any high-availability property is
			// set.
			if (!ProductService.GetArticlePropertyValue(articleMlfb, "HighAvailability").AsBool())
			{
				return;
			}
			
			//esd-86840
			if (!ProductService.IsMemberOfArticleGroup(articleMlfb, "Cpu"))
			{
				factory.SetDeviceProperty("HighlyAvailable.Io.S7_400H", bool.TrueString);
			}

			factory.SetDeviceProperty("HighlyAvailable.Cpu.S7_400H", bool.TrueString);
		}

		private static void SetSiplusRailProperty(string articleMlfb, IDeviceFactory factory)
		{
			// "SiplusExtremeRail" takes priority over "EN50155"; when neither is set, nothing more
			// is done.
			if (ProductService.GetArticlePropertyValue(articleMlfb, "SiplusExtremeRail").AsBool())
			{
				factory.SetDeviceProperty("SiplusExtremeRail",
					"SiplusExtremeRail");
			}
			else
			{
				if (ProductService.GetArticlePropertyValue(articleMlfb, "EN50155").AsBool())
				{
					factory.SetDeviceProperty("SiplusExtremeRail",
						"EN50155");
				}
				else
				{
					return;
				}
			}

			//since 14.0.34 Failsafe-Device have no SIPLUS Extreme Rail T1/TX Definition
			var filterValue = ProductService.GetArticlePropertyValue(articleMlfb, "SiplusRailType");
			// A missing rail type throws unless the article belongs to the ET200_M device type,
			// where an empty value is written.
			if (filterValue.IsNull && !ProductService.IsMemberOfDeviceType(articleMlfb, "ET200_M"))
			{
				throw new System.Exception("SIPLUS Extreme Rail has no T1/TX Definition");
			}

			factory.SetDeviceProperty("SiplusExtremeRail.T1TX", filterValue.AsString());
		}

		private static void SetSiplusProperty(string articleMlfb, IDeviceFactory factory)
		{
			if (ProductService.IsMemberOfArticleGroup(articleMlfb, "Siplus"))
			{
				SetSiplusProperty(factory);
			}
		}
		
		/// removed SiplusCatalog="False"
		/// <summary>
		/// e.g. SiplusCatalog
		/// </summary>
		public static void SetSiplusProperty(IDeviceFactory factory)
		{
			factory.SetDeviceProperty("SiplusCatalog", bool.TrueString);
		}
	}
}
