/*
 * Exposes an Ethernet adapter's IP address and subnet mask as IPAddress values for binding, while
 * storing them as strings on CurrentNetworkInterface. Getters parse those strings and setters
 * write them back, notifying only on a real change. Refresh passes the interface to the base
 * class, then re-announces every exposed property.
 */
using System.Net;

using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
	/// <inheritdoc />
	/// <summary>
	/// ViewModel für einen Ehternet-Adapter
	/// </summary>
	public class EthernetViewModel : NetworkTypeBaseViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EthernetViewModel" /> class.
		/// </summary>
		/// <param name="configuratorCore"></param>
		/// <param name="networkInterface"></param>
		public EthernetViewModel(ConfiguratorCore configuratorCore, NetworkInterface networkInterface) : base(configuratorCore, networkInterface)
		{
		}

		/// <summary>
		/// Die derzeitige IP-Adresse der Netzwerkkarte
		/// </summary>
		public IPAddress CurrentAddress
		{
			get => string.IsNullOrEmpty(CurrentNetworkInterface.Address) ? IPAddress.Any : IPAddress.Parse(CurrentNetworkInterface.Address);
			set
			{
				// Compares by string form, so assigning an equal address raises no notification.
				if (CurrentNetworkInterface.Address == value.ToString())
				{
					return;
				}

				CurrentNetworkInterface.Address = value.ToString();
				RaisePropertyChanged(() => CurrentAddress);
			}
		}

		/// <inheritdoc />
		public override void Refresh(NetworkInterface networkInterface)
		{
			// Notifications are raised only after the base refresh, so bindings re-read all five
			// properties, including both values parsed from CurrentNetworkInterface.
			base.Refresh(networkInterface);

			RaisePropertyChanged(() => Networks);
			RaisePropertyChanged(() => CurrentNetwork);
			RaisePropertyChanged(() => CurrentNetworkInterface);
			RaisePropertyChanged(() => CurrentAddress);
			RaisePropertyChanged(() => Subnetmask);
		}

		/// <summary>
		/// Die derzeitige Subnetzmaske der Netzwerkkarte
		/// </summary>
		public IPAddress Subnetmask
		{
			// Same rule as CurrentAddress: a missing mask reads as 0.0.0.0.
			get => string.IsNullOrEmpty(CurrentNetworkInterface.SubnetMask) ? IPAddress.Any : IPAddress.Parse(CurrentNetworkInterface.SubnetMask);
			set
			{
				if (CurrentNetworkInterface.SubnetMask == value.ToString())
				{
					return;
				}

				CurrentNetworkInterface.SubnetMask = value.ToString();
				RaisePropertyChanged(() => Subnetmask);
			}
		}
	}
}
