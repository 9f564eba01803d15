using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
	/// <summary>
	/// View model for the configuration options for WinCC.
	/// </summary>
	public class WinCcViewModel : SoftwareGroupViewModelBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WinCcViewModel" /> class.
		/// </summary>
		/// <param name="core">Service providing the user selecition model.</param>
		/// <param name="compositionModel">Model of the composition displayed by this page.</param>
		public WinCcViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
			: base(core, compositionModel)
		{
		}

		/// <summary>
		/// Gets the option with the decision whether WinCC is already in use.
		/// </summary>
		[UserSelectionBoolOption("WinCcAlreadyInUse")]
		public YesNoOptionViewModel AlreadyInUseOption { get; set; }

		/// <summary>
		/// Gets the option with the name of the WinCC edition currently in use.
		/// </summary>
		[UserSelectionTextOption("WinCcCurrentEdition", OptionStringDisplayTypes.Name)]
		public TextOptionViewModel CurrentEditionOption { get; set; }

		/// <summary>
		/// Gets the option with the name of the WinCC software currently in use.
		/// </summary>
		[UserSelectionTextOption("WinCcCurrentSoftware", OptionStringDisplayTypes.Name)]
		public TextOptionViewModel CurrentSoftwareOption { get; set; }

		/// <summary>
		/// Gets the option with the name of the WinCC version currently in use.
		/// </summary>
		[UserSelectionTextOption("WinCcCurrentVersion", OptionStringDisplayTypes.Name)]
		public TextOptionViewModel CurrentVersionOption { get; set; }

		/// <summary>
		/// Gets the option with the name of the WinCC delivery type.
		/// </summary>
		[UserSelectionTextOption("WinCcDeliveryType", OptionStringDisplayTypes.Selection)]
		public TextOptionViewModel DeliveryTypeOption { get; set; }

		/// <summary>
		/// Gets the option with the quantity of WinCC licenses.
		/// </summary>
		[UserSelectionIntegerOption("WinCcLicenseCount", NumberOptionDisplayTypes.Info)]
		public NumberOptionViewModel LicenseCountOption { get; set; }
		
		/// <summary>
		/// Gets the option with the decision whether engineering system should be added.
		/// </summary>
		[UserSelectionBoolOption("WinCcSelectEngineeringSystem")]
		public YesNoOptionViewModel SelectEngineeringSystemOption { get; set; }
	}
}
