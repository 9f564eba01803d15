/*
 * Backs the description panel of one option. It reads text, description and link data from the
 * wrapped OptionViewModel and offers two commands: one opens the link, the other asks
 * ConfigurationWizardHelper to close the OptionDescription panel. The constructor fixes the
 * option, and Dispose clears it together with both commands.
 */
using Cyravex.Windows.Prism;

namespace Cyravex.Product.ConfigurationWizard.ViewModels.AdditionalInformations
{
	#region namespaces

	using System;
	using System.Diagnostics;
	using Cyravex.Logging;
	using Cyravex.Product.ConfigurationWizard.Core;
	using Cyravex.ServiceLocation;
	using Microsoft.Practices.Prism.Commands;

	#endregion

	public class DescriptionViewModel : ViewModelBase
	{
		#region fields

		private OptionViewModel _option;

		#endregion

		#region constructor...

		public DescriptionViewModel(object information)
		{
			// A null argument also fails the is test, so anything other than an OptionViewModel,
			// including null, raises ConfigurationWizardException.
			if (!(information is OptionViewModel))
			{
				throw new ConfigurationWizardException("no information available to display.");
			}
			this._option = information as OptionViewModel;

			this.CreateCommands();
		}

		#endregion

		#region properties

		public DelegateCommand CloseDescriptionCommand { get; private set; }

		public string OptionDescription
		{
			get { return this._option.OptionDescription; }
		}

		public string OptionText
		{
			get { return this._option.OptionText; }
		}

		public DelegateCommand StartUrlCommand { get; private set; }

		/// <summary>
		/// Falls back to Url when the UrlText property is null or empty, so the label shows the
		/// link itself when no separate text is stored.
		/// </summary>
		public string TextUrl
		{
			get
			{
				string urltxt = ConfigurationWizardHelper.PropertyStringValue(this._option.Option,
				                                                              ConfigurationWizardConstants.OptionProperties.Keys.
				                                                              UrlText);
				if (string.IsNullOrEmpty(urltxt))
				{
					return this.Url;
				}
				return urltxt;
			}
		}

		public string Url
		{
			get
			{
				return ConfigurationWizardHelper.PropertyStringValue(this._option.Option,
				                                                     ConfigurationWizardConstants.OptionProperties.Keys.
				                                                     InfoUrl);
			}
		}

		#endregion

		#region methods...

		private void CreateCommands()
		{
			this.CloseDescriptionCommand = new DelegateCommand(this.OnCloseDescriptionCommandExecute,
			                                                   this.OnCloseDescriptionCommandCanExecute);
			this.StartUrlCommand = new DelegateCommand(this.OnStartUrlCommandExecute, this.OnStartUrlCommandCanExecute);
		}

		public override void Dispose()
		{
			this._option = null;
			this.StartUrlCommand = null;
			this.CloseDescriptionCommand = null;
		}

		private bool OnCloseDescriptionCommandCanExecute()
		{
			return true;
		}

		private void OnCloseDescriptionCommandExecute()
		{
			// The payload is null because closing the description carries no selection back.
			ConfigurationWizardHelper.RaiseCloseAdditionalInfo(
				ConfigurationWizardConstants.AdditionalInfoTypes.OptionDescription, null);
		}

		private bool OnStartUrlCommandCanExecute()
		{
			return !String.IsNullOrEmpty(this.Url);
		}

		private void OnStartUrlCommandExecute()
		{
			// Checked again because Execute can be invoked without CanExecute having been
			// consulted first.
			if (String.IsNullOrEmpty(this.Url))
			{
				return;
			}
			try
			{
				// Process.Start hands the string to the operating system shell. Any exception it
				// throws is logged through the ILogger from the service locator and is not passed
				// on.
				Process.Start(this.Url);
			}
			catch (Exception exception)
			{
				ServiceLocator.Current.GetInstance<ILogger>().Error(exception, this);
			}
		}

		#endregion
	}
}
