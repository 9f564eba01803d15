using System;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator
{
	/// <summary>
	/// Raised when the result of a mall configurator cannot be read or a device type has no mall
	/// configurator.
	/// </summary>
	[Serializable]
	public class MallProductsConfiguratorException : Exception
	{
		public MallProductsConfiguratorException(string message)
			: base(message)
		{
		}

		public MallProductsConfiguratorException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
