using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.Services;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using System.Globalization;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{

	/// <summary>
	/// View model for the <see cref="NetworkInterface"/> with the type 'As-Interface'
	/// </summary>
	public class AsInterfaceViewModel : NetworkTypeBaseViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AsInterfaceViewModel"/> class.
		/// </summary>
		/// <param name="configuratorCore">
		/// Reference to the core of the network configurator.
		/// </param>
		/// <param name="networkInterface">
		/// The network interface which should be shown. 
		/// </param>
		public AsInterfaceViewModel(ConfiguratorCore configuratorCore, NetworkInterface networkInterface)
			: base(configuratorCore, networkInterface)
		{
		}

		/// <summary>
		/// Gets or sets the address of the current network interface.
		/// </summary>
		public string CurrentAddress
		{
			get
			{
				if (null != CurrentNetworkInterface)
				{
					return CurrentNetworkInterface.Address;
				}

				return null;
			}

			set
			{
				// Null or empty values are ignored, and an unchanged value raises no notification.
				if (string.IsNullOrEmpty(value) || CurrentNetworkInterface.Address == value)
				{
					return;
				}

				CurrentNetworkInterface.Address = value;
				RaisePropertyChanged(() => CurrentAddress);
			}
		}

		/// <summary>
		/// Gets a list of AS-Interface address which can be selected.
		/// </summary>
		public IEnumerable<string> AddressSpace
		{
			get
			{
				if (null == CurrentNetwork || null == CurrentNetwork.Network)
				{
					// Without a network, null is returned rather than an empty list.
					return null;
				}

				var addresse = NetworkHelper.GetConnectedNetworkInterfaces(ConfiguratorCore.SolutionGraph, CurrentNetwork.Network).ToList().Select(port => port.Address).ToList();

				var allAddresses = new List<string>();

				// A-Adresses
				for (var i = 1; i < 32; i++)
				{
					// Invariant culture keeps the text as digits plus letter, e.g. 7 gives "7A",
					// whatever the UI culture.
					var currentPosition = i.ToString(CultureInfo.InvariantCulture) + "A";

					// Addresses taken by other interfaces on this network are skipped, but the
					// interface's own address is kept so its current selection stays in the list.
					if (addresse.Contains(currentPosition) && currentPosition != CurrentNetworkInterface.Address)
						continue;

					allAddresses.Add(currentPosition);
				}

				var article = ArticleHelper.GetArticle(ConfiguratorCore.SolutionGraph, CurrentNetworkInterface);
				// Without an article, only A addresses are offered.
				if (null != article)
				{
					var extended = false;

					var doesAllNetworkInterfacePortsHaveAsInterfaceType =
						ConfiguratorCore.ProductService.GetNetworkInterfacesWithNetworkPorts(article.Mlfb)
						.Any(art => art.Key.Name == CurrentNetworkInterface.Name);

					if (doesAllNetworkInterfacePortsHaveAsInterfaceType)
					{
						var networkProperties = ConfiguratorCore.ProductService.GetNetworkInterfaceProperties(article.Mlfb, CurrentNetworkInterface, "AsInterface");

						// Only a slave count of exactly 62 enables B addresses here; any other or
						// missing count leaves it to the article property below.
						if (networkProperties.Slaves.HasValue && networkProperties.Slaves.Value == 62)
							extended = true;
					}

                    bool canAsInterfaceBAdress = ConfiguratorCore.ProductService.GetPropertyValueById(article.Mlfb, "CanAsInterfaceBAdress", false).AsBool();
                    // B addresses 1B–31B are appended after all A addresses when either source
                    // allows them.
                    if (extended || canAsInterfaceBAdress)
					{
						for (var i = 1; i < 32; i++)
						{
							var currentPosition = i.ToString(CultureInfo.InvariantCulture) + "B";

							if (addresse.Contains(currentPosition) && currentPosition != CurrentNetworkInterface.Address)
								continue;

							allAddresses.Add(currentPosition);
						}
					}
				}

				return allAddresses;
			}
		}

		/// <summary>
		/// Refreshes this instance.
		/// </summary>
		/// <param name="networkInterface">
		/// The new network interface which should be shown.
		/// </param>
		public override void Refresh(NetworkInterface networkInterface)
		{
			base.Refresh(networkInterface);
			RaisePropertyChanged(() => Networks);
			RaisePropertyChanged(() => CurrentNetwork);
			RaisePropertyChanged(() => CurrentNetworkInterface);
			// AddressSpace is raised before CurrentAddress so the refreshed list already holds the
			// address when the selection is re-read.
			RaisePropertyChanged(() => AddressSpace);
			RaisePropertyChanged(() => CurrentAddress);
		}
	}
}
