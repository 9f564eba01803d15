/*
 * Defines string names for the structure of three configurators: each nested struct has a root
 * name and a MainPage struct naming the page and its elements.
 */
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
namespace Cyravex.Talnedor.Product.ProductsConfigurator.Core
{
	public static class StructureNames
	{
		public struct MobilePanel2Nd
		{
			/// <summary>
			/// Each root name equals the ConfiguratorPrefix in Constants for the same configurator.
			/// </summary>
			public const string RootName = "MobilePanel2ndConfigurator";

			public struct MainPage
			{
				public const string Name = "MainPage";
				public const string ExistingConnectionBoxDevices = "ExistingConnectionBoxDevices";
				public const string NewConnectionBox = "NewConnectionBox";
				public const string CompatibleConnectionBoxArticles = "CompatibleConnectionBoxArticles";
			}
		}

		public struct OpenDevelopmentKit
		{
			public const string RootName = "OpenDevelopmentKitConfigurator";

			public struct MainPage
			{
				public const string Name = "MainPage";
				public const string DownloadOrDvd = "DownloadOrDvd";

			}
		}

		public struct SoftwareController
		{
			public const string RootName = "SoftwareControllerConfigurator";

			public struct MainPage
			{
				public const string Name = "MainPage";
				/// <summary>
				/// MainPage and DownloadOrDvd repeat the strings used under OpenDevelopmentKit, so
				/// these names alone do not identify the configurator.
				/// </summary>
				public const string DownloadOrDvd = "DownloadOrDvd";
				public const string ExistingIpc = "ExistingIpc";
				public const string AssociateWithIpc = "AssociateWithIpc";
				public const string CompatibleIpc = "CompatibleIpc";
				public const string IsIpcConfigurationValid = "IsIpcConfigurationValid";
				public const string NewIpc = "NewIpc";
			}
		}
	}
}
