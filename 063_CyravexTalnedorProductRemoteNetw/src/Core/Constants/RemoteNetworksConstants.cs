namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.Constants
{
	/// <summary>
	/// Provides constant string names that are used as ProductText identifiers.
	/// </summary>
	public static class RemoteNetworksConstants
	{
		/// <summary>
		/// The default ProjectNameId.
		/// </summary>
		public const string DefaultProjectNameId = "RemoteNetworksConfigurator.ProjectNameId";

		#region Waiting Popup

		/// <summary>
		/// Waiting popup title and description.
		/// </summary>
		public const string WaitingPopupTitle = "RemoteNetworksConfigurator.WaitingPopup.Title";

		/// <summary>
		/// Waiting popup title and description.
		/// </summary>
		public const string WaitingPopupText = "RemoteNetworksConfigurator.WaitingPopup.Text";

		#endregion

		/// <summary>
		/// ProductText ID for the product Connection Type option.
		/// </summary>
		public const string ConnectionTypeProduct = "RemoteNetworksConfigurator.ConnectionType.Product";

		/// <summary>
		/// ProductText ID for the services Connection Type option.
		/// </summary>
		public const string ConnectionTypeServices = "RemoteNetworksConfigurator.ConnectionType.Services";

		/// <summary>
		/// ProductText ID for the mobile Connection Type option.
		/// </summary>
		public const string ConnectionTypeMobile = "RemoteNetworksConfigurator.ConnectionType.Mobile";

		/// <summary>
		/// ProductText IDs for the Connection Type options.
		/// </summary>
		public struct ConnectionType
		{
			/// <summary>
			/// Each value is the shared prefix plus a suffix, for example Product becomes
			/// RemoteNetworksConfigurator.ConnectionType.Product, so it equals
			/// ConnectionTypeProduct above.
			/// </summary>
			private const string Prefix = "RemoteNetworksConfigurator.ConnectionType.";
			public const string Product = Prefix + "Product";
			public const string Services = Prefix + "Services";
			public const string Mobile = Prefix + "Mobile";
			public const string Wired = Prefix + "Wired";
		}

		/// <summary>
		/// ProductText IDs for the DataTransmission options.
		/// </summary>
		public struct DataTransmission
		{
			/// <summary>
			/// These IDs are compared against option values, so changing a suffix breaks matching
			/// with stored selections.
			/// </summary>
			private const string Prefix = "RemoteNetworksConfigurator.DataTransmission.";
			public const string Gsm = Prefix + "Gsm";
			public const string Umts = Prefix + "Umts";
			public const string Lte = Prefix + "Lte";
			public const string Adsl = Prefix + "Adsl";
			public const string Shdsl = Prefix + "Shdsl";
			public const string Ethernet = Prefix + "Ethernet";
		}

		/// <summary>
		/// ProductText IDs for the RemoteNetworks options.
		/// </summary>
		public struct RemoteNetworks
		{
			/// <summary>
			/// SetVpnExceeded compares the remote networks option against Scalance to skip the
			/// capacity notice.
			/// </summary>
			private const string Prefix = "RemoteNetworksConfigurator.RemoteNetworks.";
			public const string Scalance = Prefix + "Scalance";
			public const string Sinema = Prefix + "Sinema";
		}

		/// <summary>
		/// Minimum and maximum values for the factor options.
		/// </summary>
		public struct DefaultValues
		{
			/// <summary>
			/// Factors start at 1, so an item at its minimum still counts as one when totals are
			/// summed.
			/// </summary>
			public const int MinValueForFactor = 1;
			public const int MaxValueForFactor = 100;

			/// <summary>
			/// Same range from 1 to 100 as the general factor limits.
			/// </summary>
			public const int MinValueFoSinema = 1;
			public const int MaxValueFoSinema = 100;
		}

		/// <summary>
		/// ProductText IDs for error messages.
		/// </summary>
		public struct ErrorMessages
		{
			public const string CalculationError = "RemoteNetworksConfigurator.CalculationError";
			public const string NoDevices = "RemoteNetworksConfigurator.NoDevices";
			/// <summary>
			/// Text ID for the notice shown when the planned VPN demand exceeds the available
			/// capacity.
			/// </summary>
			public const string VpnExceeded = "RemoteNetworksConfigurator.NetworksPage.VpnExceeded";
		}

		/// <summary>
		/// ProductText IDs for SinemaPopup.
		/// </summary>
		public const string SinemaRemotePopupName = "RemoteNetworksConfigurator.SinemaRemotePopupName";

		/// <summary>
		/// ProductText IDs for AntennaAccessoriesPopup.
		/// </summary>
		public const string AntennaAccessoriesPopupName = "RemoteNetworksConfigurator.AntennaAccessoriesPopupName";
	}
}
