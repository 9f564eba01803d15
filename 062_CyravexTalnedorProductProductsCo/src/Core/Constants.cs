/*
 * Groups per-configurator constants: each nested struct holds a configurator prefix string and an
 * icon path constant, which is null in all three.
 */
namespace Cyravex.Talnedor.Product.ProductsConfigurator.Core
{
	static class Constants
	{
		public struct MobilePanel2Nd
		{
			public const string ConfiguratorPrefix = "MobilePanel2ndConfigurator";
			public const string ConfiguratorIconPath = null;
		}

		public struct OpenDevelopmentKit
		{
			public const string ConfiguratorPrefix = "OpenDevelopmentKitConfigurator";
			public const string ConfiguratorIconPath = null;

		}

		public struct SoftwareController
		{
			public const string ConfiguratorPrefix = "SoftwareControllerConfigurator";
			public const string ConfiguratorIconPath = null;
		}
	}
}
