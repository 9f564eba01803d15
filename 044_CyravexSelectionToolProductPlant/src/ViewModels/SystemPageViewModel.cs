using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
	/// <summary>
	/// View model for the user selection dialog step with the configuration options for the system.
	/// </summary>
	public class SystemPageViewModel : PageViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystemPageViewModel" /> class.
		/// </summary>
		/// <param name="core">Service providing the user selecition model.</param>
		/// <param name="pageModel">Model of the composition displayed by this page.</param>
		public SystemPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel)
			: base(core, pageModel, "PlantConfigurator", "/Product.PlantConfigurator;component/Views/Icons/")
		{
		}

		/// <summary>
		/// Gets the option with the decision whether the system uses AS-Interface.
		/// </summary>
		[UserSelectionBoolOption("AsInterface")]
		public YesNoOptionViewModel AsiInterfaceOption { get; set; }

		/// <summary>
		/// Gets the option with the communication type.
		/// </summary>
		[UserSelectionTextOption("Communication", OptionStringDisplayTypes.Selection)]
		public TextOptionViewModel CommunicationOption { get; set; }

		/// <summary>
		/// Gets the text option with the control type.
		/// </summary>
		[UserSelectionTextOption("Control", OptionStringDisplayTypes.Name)]
		public TextOptionViewModel ControlOption { get; set; }

		/// <summary>
		/// Gets the text resource identifier used for the page description.
		/// </summary>
		public override string Description { get { return ("PlantConfigurator.System.Decription"); } }

		/// <summary>
		/// Gets the option with the decision whether the system is failsafe.
		/// </summary>
		[UserSelectionBoolOption("Failsafe")]
		public YesNoOptionViewModel FailsafeOption { get; set; }

		/// <summary>
		/// Gets a value indicating whether the user selection configuration dialog has errors.
		/// </summary>
		public override bool HasErrors { get { return false; } }

		/// <summary>
		/// Gets the option with the max width of the structure.
		/// </summary>
		[UserSelectionIntegerOption("MaxWidth", NumberOptionDisplayTypes.Info)]
		public NumberOptionViewModel MaxWidthOption { get; set; }

		/// <summary>
		/// Gets the text option with the periphery type inside lower level.
		/// </summary>
		[UserSelectionTextOption("Periphery", OptionStringDisplayTypes.Name)]
		public TextOptionViewModel PeripheryInsideOption { get; set; }

		/// <summary>
		/// Gets the text option with the periphery type outside lower level.
		/// </summary>
		[UserSelectionTextOption("PeripheryOutside", OptionStringDisplayTypes.Name)]
		public TextOptionViewModel PeripheryOutsideOption { get; set; }

		/// <summary>
		/// Gets the option with the width of the safety distance of the cubicle.
		/// </summary>
		[UserSelectionIntegerOption("Reserve", NumberOptionDisplayTypes.Info)]
		public NumberOptionViewModel ReserveOption { get; set; }

		/// <summary>
		/// Gets the option with the decision whether to automatically select software (WinCC).
		/// </summary>
		[UserSelectionBoolOption("ChooseSoftware")]
		public YesNoOptionViewModel SoftwareOption { get; set; }
	}
}
