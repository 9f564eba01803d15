/*
 * Describes a base-unit composition for the import configurator. The constructor hands the core
 * and composition model to CompositionViewModel. Six option properties, five text options and one
 * yes/no option, each carry an engine attribute with a key and, for the text options, a display
 * type.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
	public class BaseUnitViewModel : CompositionViewModel
	{
		public BaseUnitViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
			: base(core, compositionModel)
		{
		}

		
		/// <summary>
		/// Text options use ValueObjectText as their display type. The properties have public
		/// setters, and nothing in this class assigns them.
		/// </summary>
		[UserSelectionTextOption("AccessoryPage_ET200SPAccessory_BaseUnitsOption_LoadGroupOption", OptionStringDisplayTypes.ValueObjectText)]
		public TextOptionViewModel Et200SpLoadGroupOption { get; set; }

		
		[UserSelectionTextOption("AccessoryPage_ET200SPAccessory_BaseUnitsOption_DIConnectionOption", OptionStringDisplayTypes.ValueObjectText)]
		public TextOptionViewModel Et200SpDiConnectionOption { get; set; }

		[UserSelectionTextOption("AccessoryPage_ET200SPAccessory_BaseUnitsOption_DQConnectionOption", OptionStringDisplayTypes.ValueObjectText)]
		public TextOptionViewModel Et200SpDqConnectionOption { get; set; }

		[UserSelectionTextOption("AccessoryPage_ET200SPAccessory_BaseUnitsOption_AIConnectionOption", OptionStringDisplayTypes.ValueObjectText)]
		public TextOptionViewModel Et200SpAiConnectionOption { get; set; }

		[UserSelectionTextOption("AccessoryPage_ET200SPAccessory_BaseUnitsOption_AQConnectionOption", OptionStringDisplayTypes.ValueObjectText)]
		public TextOptionViewModel Et200SpAqConnectionOption { get; set; }

		[UserSelectionBoolOption("AccessoryPage_ET200SPAccessory_BaseUnitsOption_TemperatureCompensation")]
		public YesNoOptionViewModel Et200SpAnalogTemperatureCompensationOption { get; set; }


		/// <summary>
		/// Returns true whatever the base would decide, so this composition counts as visible in
		/// every state.
		/// </summary>
		public override bool Visible
		{
			get
			{
				return true;
			}
		}
	}
}
